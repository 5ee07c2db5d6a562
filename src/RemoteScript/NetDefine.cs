/*
 * Explicit protocol ids; the numbers, not the names, end up in packet headers, so each must keep
 * its value.
 */
namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// 公共协议发送id
    /// </summary>
    public enum SSendIDs
    {
        userlogin = 13,
    }

    /// <summary>
    /// 连接状态协议(main 127)
    /// </summary>
    public enum ConnectCommand
    {
        Connected = 0,
        DisConnect = 1,
        TimeOut = 2,
        DISPOSE = 3,
    }
}
