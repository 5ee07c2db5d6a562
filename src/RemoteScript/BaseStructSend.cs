using System;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// 发送的协议包
    /// </summary>
    public class BaseStructSend
    {
        public short mCommand;
        public short mSubCommand;
        public int mPakLen;
        public int mReliability = (int)PacketReliability.RELIABLE_ORDERED;

        public BaseStructSend(short main, short sub)
        {
            mCommand = main;
            mSubCommand = sub;
        }

        public void WriteInt(int value)
        {
            throw new NotImplementedException("[network]");
        }

        public void WriteByte(byte value)
        {
            throw new NotImplementedException("[network]");
        }

        public byte[] packge(byte[] buf, int offset)
        {
            throw new NotImplementedException("[network]");
        }
    }
}
