/*
 * Rank sub-commands, all explicitly numbered: 1, then 3 to 10, with 2 unassigned. Reordering lines
 * changes nothing, but a new member needs a free number such as 2 or 11.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum ERankSubProtcol
        {
            RANK_SUB_GETRANKLIST = 1,         //请求榜单
            RANK_SUB_CANCHALENGELIST = 3,         //请求可挑战列表
            RANK_SUB_GETMYRANK = 4,         //请求我的排名
            RANK_SUB_GETRANKREWARD = 5, //请求排名奖励
            RANK_SUB_GETRANKREWARDSTATUS = 6,  //请求排名奖励状态更新 
            RANK_SUB_GETMYXDL = 7,  //请求玩家战力排行信息
            RANK_SUB_CANCHALENGELOG = 8,         //请求可挑战日志
            RANK_SUB_CHALLENGESEARCHE_COST = 9, //请求不是好友时挑战排名前3需要支付的武玲
            RANK_SUB_CHALLENGESEARCHE_LIST = 10,  //请求战斗力高但可挑战排名不高的列表
        }
    }
}
