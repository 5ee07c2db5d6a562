/*
 * A single broadcast sub-command, NotifyMessage, fixed at 1.
 */
namespace selneRo
{
    namespace Project.Assets.Scripts.RemoteScript
    {
        enum EBroadcastSubProtcol
        {
            BroadcastSubProtcol_NotifyMessage = 1,  //推送消息
        }
    }
}
