/*
 * Near-friend sub-commands: JoinToGprs is 1, and the next two members take 2 and 3 implicitly.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum ENearFriendSubProtcol
        {
            NearFriendSubProtcol_JoinToGprs = 1,    //加入代理通讯区域
            NearFriendSubProtcol_QuitGprs,          //退出代理通讯区域
            NearFriendSubProtcol_ReSearch,          //代理服务器申请重新查找
        }
    }
}
