/*
 * Top-level command numbers for login, PVP, connection and a block of proxy-server features.
 * Values do not follow declaration order. PVP is 50, and the proxy block runs from 18 to 35 with
 * 20 to 23 and 30 unassigned. CONNECT_MAIN_COMMAND is 0x7F, which is 127.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EMainProtcol
        {
            PUBLIC_LOGIN_MAIN = 0,
            LOGIN_MAIN_COMMAND = 1,

            PVP_MAIN_COMMAND = 50,

            /**********以下为代理服协议**********/
            ACTIVITY_MAIN_COMMAND = 18,//活动
            REQ_COMBAT_MAIN_COMMAND = 19,//matchserver
            RANK_MAIN_COMMAND = 24,   //排行
            NEAR_MAIN_COMMAND = 25,   //临近
            SOCIAL_MAIN_COMMAND = 26,   //社会
            MAIL_GM_NOTIFY = 27,   //邮件
            CHAT_MAIN_COMMAND = 28,   //聊天
            ROOM_MAIN_COMMAND = 29, //答题房间
            HONOR_MAIN_COMMAND = 31, //荣誉
            NEAR_FRIEND_COMMAND = 32, //临近好友
            BROADCAST_COMMAND = 33, //跑马灯
            PVPGROUP_MAIN_COMMAND = 34,  //双人开黑
            CORPS_MAIN_COMMAND = 35, //军团
            /**********以上为代理服协议**********/
            CONNECT_MAIN_COMMAND = 0x7F,                 // 客户端发起连接消息
        }
    }
}
