/*
 * Near sub-commands: NEAR_SUB_USERINFO is 1, and NEAR_SUB_PROXY and NEAR_SUB_READY follow
 * implicitly as 2 and 3.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum ENearSubProtcol
        {
             NEAR_SUB_USERINFO = 1,                     //获取玩家信息
             NEAR_SUB_PROXY,                           //代理
             NEAR_SUB_READY,                          //准备
        }
    }
}
