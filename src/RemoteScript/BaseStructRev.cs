using System;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// 接收的协议包
    /// </summary>
    public class BaseStructRev
    {
        public short mCommand;
        public short mSubCommand;
        public byte[] data;
        public SocketManager mSocket;

        public BaseStructRev(short main, short sub, SocketManager s)
        {
            mCommand = main;
            mSubCommand = sub;
            mSocket = s;
        }

        public int ReadInt()
        {
            throw new NotImplementedException("[network]");
        }

        public string ReadBString()
        {
            throw new NotImplementedException("[network]");
        }
    }
}
