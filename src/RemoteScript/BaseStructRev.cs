/*
 * Holds one received packet and reads its body in sequence. Each Read call takes the value at mPos
 * and advances it, so fields must be read in exactly the order the sender wrote them, and data
 * must be set before the first read.
 */
using System;
using System.Text;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// 接收的协议包
    /// 包头4字节(小端): 位31-24 main, 位23-16 sub, 位15-0 包总长(含包头)
    /// BString: 2字节小端长度 + UTF-8字节
    /// </summary>
    public class BaseStructRev
    {
        public short mCommand;
        public short mSubCommand;
        public byte[] data;
        public SocketManager mSocket;

        //读取位置
        private int mPos = 0;

        public BaseStructRev(short main, short sub, SocketManager s)
        {
            mCommand = main;
            mSubCommand = sub;
            mSocket = s;
        }

        public int ReadInt()
        {
            // BitConverter uses the machine's byte order, which matches the little-endian wire
            // format on little-endian devices.
            int value = BitConverter.ToInt32(data, mPos);
            mPos += 4;
            return value;
        }

        public string ReadBString()
        {
            int len = BitConverter.ToUInt16(data, mPos);
            string value = Encoding.UTF8.GetString(data, mPos + 2, len);
            // Example: length bytes 03 00 followed by three UTF-8 bytes advance mPos by 5.
            mPos += 2 + len;
            return value;
        }
    }
}
