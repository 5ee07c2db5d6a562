namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        /// <summary>
        /// 套接字连接状态
        /// </summary>
        public enum SOCKET_STATUS
        {
            /// <summary>
            /// 正在连接中
            /// </summary>
            CONNECTING = 0,

            /// <summary>
            /// 已与服务器连接上
            /// </summary>
            CONNECTED = 1,

            /// <summary>
            /// 正在关闭中，接受命令，但不接受命令下的信号
            /// </summary>
            CLOSING = 2,

            /// <summary>
            /// 已经关闭或成功
            /// </summary>
            CLOSED = 3,
        }
    }
}
