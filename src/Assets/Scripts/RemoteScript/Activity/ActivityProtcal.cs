/*
 * Assigns explicit sub-command numbers to activity messages, from 3 up to 17 with 9 and 16
 * unassigned. Because every member carries its own value, reordering lines changes no number.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EActivitySubProtcal
        {
            ACTIVITY_SUB_DAILYREWARD_NOTIFY             =  3,   //每日签到通知
            ACTIVITY_SUB_DAILYREWARD_GOT                =  4,   //领取每日签到奖励
            ACTIVITY_SUB_PACKAGE_STATE                  =  5,   //请求玩家礼包状态
            ACTIVITY_SUB_DAILYAWARD_GET                 = 6,  //每日福利领取
            ACTIVITY_SUB_ACCUMULATEAWARD_GET            =  7,  //累积充值领取
            ACTIVITY_SUB_ACTIVATIONAWARD_GET            =  8,  //激活码领取
            ACTIVITY_SUB_TREASURE_FREE_TIME             = 10,  //酒馆抽奖
            ACTIVITY_SUB_TREASUR_RAFFLE                 = 11,
            ACTIVITY_SUB_CHARGE_AWARD                   = 12,   //充值活动领取奖励
            ACTIVITY_SUB_ACCUMULATEAWARD_MONTH_GET      = 13,  //月累积充值领取
            ACTIVITY_SUB_OPERATOR_STATE                 = 14,
            ACTIVITY_SUB_GET_OPERATOR_AWARD             = 15,

            /// <summary>
            /// 17 follows the unused value 16. A member added in that gap must not reuse any
            /// existing number.
            /// </summary>
            ACTIVITY_SUB_GET_KING_SKIN                  = 17,
        }
    }
}
