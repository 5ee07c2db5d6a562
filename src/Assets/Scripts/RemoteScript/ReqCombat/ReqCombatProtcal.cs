/*
 * Combat-request sub-commands in explicit clusters: 1 to 5, then 23 and 42 on their own, then 72
 * to 77. USER_GET_BATTLE_AWARD sits at 5 inside the REQCOMBAT_SUB_ run despite its different
 * prefix.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EReqCombatSubProtcol
        {
            REQCOMBAT_SUB_JOIN_COMBAT = 1,     
            REQCOMBAT_SUB_CANCEL_PVPMATCH = 2,  
            REQCOMBAT_SUB_PK_RANK_PLAYER = 3,   
            REQCOMBAT_SUB_CHALLENGE_PLAYER = 4,   

            USER_GET_BATTLE_AWARD          = 5 , //领取奖励
 
            REQCOMBAT_SUB_PVE_BATTLE_END = 23,  


            REQCOMBAT_SUB_PVECOMBATINIT = 42,   


            REQCOMBAT_SUB_COMBATSERVERINFO = 72,   
            REQCOMBAT_SUB_HEROSELECT = 73,   
            REQCOMBAT_SUB_CONFIG_HEROSELECT = 74,   
            REQCOMBAT_SUB_PVETEAMINFO = 75,  
            REQCOMBAT_SUB_PVEHEROINFO = 76,
            REQCOMBAT_SUB_QUITPVE = 77,  

            
        }
    }
}
