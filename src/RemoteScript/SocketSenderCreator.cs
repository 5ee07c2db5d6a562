/*
 * Maps command IDs to new ISender objects through public wrappers that each delegate to a private
 * factory. Only the public channel recognises a command: user login maps to UserLoginSend. The
 * main, char and broadcast factories return null for every ID, so callers must be ready for null.
 */
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataSend;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public static class SocketSenderCreator
    {
        public static ISender CreatePulicSender(int stComandID)
        {
            return _CreatePublicSender(stComandID);
        }
        public static ISender CreateMainSender(int stComandID)
        {
            return _CreateMainSender(stComandID);
        }
        public static ISender CreateCharSender(int stComandID)
        {
            return _CreateCharSender(stComandID);
        }
        public static ISender CreateBroadcastSender(int iCommandID)
        {
            return _CreateBroadcastSender(iCommandID);
        }
        /// <summary>
        /// Each matching call builds a new instance, so no sender state is shared between sends.
        /// </summary>
        static ISender _CreatePublicSender(int stComandID)
        {
            switch (stComandID)
            {
                case (int)SSendIDs.userlogin:
                    return new UserLoginSend();
                default:
                    return null;
            }
        }
        static ISender _CreateMainSender(int stComandID)
        {
            return null;
        }
        static ISender _CreateCharSender(int stComandID)
        {
            return null;
        }
        static ISender _CreateBroadcastSender(int iCommandID)
        {
            return null;
        }
    }
}
