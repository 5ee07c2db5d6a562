/*
 * Maps an incoming message ID to a new receiver object, with one factory per channel. The public
 * factory knows only the user login ID. The connect factory maps the four ConnectCommand values to
 * connection-state receivers. A null result means the channel has no receiver for that ID.
 */
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct.ConnectRev;
using selneRo.Project.Assets.Scripts.RemoteScript.Struct.UserDataRev;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public static class SocketReceiverCreator
    {
        public static IReceriver CreatorPublishReceriver(int msgID)
        {
            switch (msgID)
            {
                case (int)SSendIDs.userlogin:
                    return new PublishLoginRev();
                default:
                    return null;
            }
        }
        /// <summary>
        /// Every ID falls through to default, so this returns null for any input. The char factory
        /// below behaves the same way.
        /// </summary>
        public static IReceriver CreatorLoginReceriver(int msgID)
        {
            switch (msgID)
            {
                default:
                    return null;
            }
        }
        public static IReceriver CreatorCharReceriver(int msgID)
        {
            switch (msgID)
            {
                default:
                    return null;
            }
        }
        /// <summary>
        /// Unlike the other factories, an unmatched ID leaves the switch and reaches the trailing
        /// return, which yields null.
        /// </summary>
        public static IReceriver CreatorConnectReceriver(int msgID)
        {
            switch (msgID)
            {
                case (int)ConnectCommand.DisConnect:
                    return new SocketDisconnectRev();
                case (int)ConnectCommand.Connected:
                    return new SocketConnectedRev();
                case (int)ConnectCommand.TimeOut:
                    return new SocketTimeOutRev();
                case (int)ConnectCommand.DISPOSE:
                    return new SocketDisposeRev();
            }
            return null;
        }
    }
}
