/*
 * Honor sub-commands: 1, with the next two implicitly 2 and 3, then 50, with the following two
 * implicitly 51 and 52.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EHonorSubProtcol
        {
            HonorSubProtcol_UpdateHonorInfo = 1,//更新荣誉值
            HonorSubProtcol_NotifyHonorRankUpdate,//推送荣誉排行
            HonorSubProtcal_NotifyStrongestRandHonor,  //推送荣耀王者，登陆检测当前天是哪天
            HonorSubProtcol_GodKingRank = 50,   //荣誉榜
            HonorSubProtcol_GetKingRank,        //王者榜
            HonorSubProtcol_LeagueRank,         //联赛榜
        }
    }
}
