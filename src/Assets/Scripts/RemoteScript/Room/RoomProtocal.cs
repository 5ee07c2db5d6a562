/*
 * Room sub-commands in three groups: RoomSubProtcol_ members from 1 to 10, Request and Notify
 * members from 101, and RequestGameList at 201. Most members take implicit values, so a line
 * inserted inside a group shifts every later member of that group.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum ERoomSubProtcol
        {
            RoomSubProtcol_CreateRoom = 1,          //创建题干
            RoomSubProtcol_InviteFriend,            //邀请好友
            RoomSubProtcol_QuitRoom,                //退出房间
            RoomSubProtcol_JoinRoom,                //加入房间
            RoomSubProtcol_Ready,                   //准备
            RoomSubProtcol_RoomState,               //设置房间状态
            RoomSubProtcol_UpdateMember,            //更新房间
            RoomSubProtcol_ChangePos,               //修改位置
            /// <summary>
            /// The explicit 10 leaves 9 unused. ChangePos above is implicitly 8.
            /// </summary>
            RoomSubProtcol_StartGame = 10,

            RequestRoomList = 101,                  //请求房间列表
            RequestSearchRoom,                      //房间查找
            RequestCreateRoom,                      //请求创建房间
            RequestJoinRoom,                        //请求加入房间
            RequestInviteFriend,                    //请求邀请好友
            NotifyBeInvited,                        //通知被邀请
            RequestReady,                           //请求准备
            RequestQuitRoom,                        //离开房间
            NotifyRoomSeatUpdate,                   //通知更新座位信息
            RequestChangePosition,                  //请求修改位置
            RequestStartGame,                       //请求开始游戏
            /// <summary>
            /// RequestStartGame above is implicitly 111, so 112 to 121 are unused before this
            /// explicit 122.
            /// </summary>
            RequestVoiceRoomID = 122,

            RequestGameList = 201,                  //通知更新游戏状态
        }
    }
}
