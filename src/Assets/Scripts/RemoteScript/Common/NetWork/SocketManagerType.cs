namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        /// <summary>
        /// 套接字枚举类型
        /// </summary>
        public enum SocketManagerType
        {
            PUBLISH_SOCKET = 0,  //主登陆服
            GAME_SOCKET = 1,     //代理服  
            /// <summary>
            /// One value serves both the matching and the combat servers.
            /// </summary>
            COMBAT_SOCKET = 2,   //匹配服 战斗服
        }
    }
}
