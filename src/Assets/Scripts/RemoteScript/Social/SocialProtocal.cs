/*
 * Social sub-commands with explicit values 1 to 8, 10, 14 to 16, and 18. Values 9, 11 to 13 and 17
 * are unassigned. Each line fixes its own number, so a new member anywhere needs a value not
 * already taken.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum ESocialSubProtcol
        {
            SOCIAL_SUB_SEARCH_PLAYER = 1, // 玩家搜索  客户端--》服务器
            SOCIAL_SUB_REQUEST_ADD_FRIEND = 2,  //玩家请求添加好友
            SOCIAL_SUB_DELETE_FRIEND = 3, //玩家请求删除好友
            SOCIAL_SUB_UPDATE_STATUS = 4, //更新玩家在线状态，服务器--》客户端推送
            SOCIAL_SUB_UPDATE_FRIEND_LIST = 5, //更新好友列表，服务器--》客户端推送
            SOCIAL_SUB_UPDATE_APPLY_LIST = 6, //更新好友申请列表，服务器--》客户端推送
            SOCIAL_SUB_ACKNOWLEDGE_APPLY = 7, //好友请求答复
            SOCIAL_SUB_NOTIFY_FRIEND_SPEC  = 8, //通知玩家属性更新
            SOCIAL_SUB_REQUEST_FRIEND_STATE = 10,   //请求好友信息  Client-->Server
            
            SOCIAL_SUB_MODIFY_FRIEND_NAME = 14, // 修改好友备注
            SOCIAL_SUB_SET_FRIENDS_CHECKED = 15, // 设置已查看好友申请
            SOCIAL_SUB_SWEEP_ADDFRIEND = 16, // 一键添加好友
            SOCIAL_SUB_EXPEND_FRIEND_LIMIT = 18, //扩展好友上限
        }
    }
}
