/*
 * Connection event codes 0 to 3: connected, disconnected, timed out, and disconnected at program
 * shutdown.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EConnectSubProtcol
        {
            SERVER_CONNECTED        = 0,    // 已连接服务器
            SERVER_DISCONNECTED     = 1,    // 与服务器断开连接
            SERVER_TIMEOUT          = 2,    // 与服务器连接超时
            SERVER_DISPOSE          = 3     // 与服务器在程序关闭时断开连接
        }
    }
}
