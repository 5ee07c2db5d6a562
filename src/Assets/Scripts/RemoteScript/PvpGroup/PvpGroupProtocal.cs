/*
 * Group sub-commands: InviteFriend is 1 and the next seven take 2 to 8 implicitly, so ExitMatch is
 * 8. 9 is unused, and PvpGroupInTeamPlayerInfo is fixed at 10.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EPvpGroupSubProtocol
        {
            PvpGroupSubProtocol_InviteFriend = 1,   //邀请好友
            PvpGroupSubProtocol_BeInvitedInfo,      //被邀请者信息
            PvpGroupSubProtocol_ResponseInvite,     //回应邀请
            PvpGroupSubProtocol_ExitGroup,          //退出小组
            PvpGroupSubProtocol_Ready,              //准备
            PvpGroupSubProtocol_Start,              //开始匹配
            PvpGroupSubProtocol_Kick,               //踢人
            PvpGroupSubProtocol_ExitMatch,          //退出匹配
            PvpGroupInTeamPlayerInfo = 10,          //组队玩家信息
        }
    }
}
