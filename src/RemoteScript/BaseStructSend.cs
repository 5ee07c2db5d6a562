/*
 * Collects a packet body through the Write methods. packge then builds the 4-byte header,
 * RC4-encrypts the body with the game key unless main is 0, and writes both into a buffer. The
 * header length counts the encrypted body plus the 4 header bytes.
 */
using System;
using System.IO;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// 发送的协议包
    /// 包头4字节(小端): 位31-24 main, 位23-16 sub, 位15-0 包总长(含包头); main不为0时包体RC4加密
    /// </summary>
    public class BaseStructSend
    {
        const int HEAD_LENGTH = 4;

        public short mCommand;
        public short mSubCommand;
        public int mPakLen;
        public int mReliability = (int)PacketReliability.RELIABLE_ORDERED;

        //包体(明文)
        private MemoryStream mBody = new MemoryStream();

        public BaseStructSend(short main, short sub)
        {
            mCommand = main;
            mSubCommand = sub;
        }

        public void WriteInt(int value)
        {
            mBody.Write(BitConverter.GetBytes(value), 0, 4);
        }

        public void WriteByte(byte value)
        {
            mBody.WriteByte(value);
        }

        /// <summary>
        /// 打包到buf的offset处,buf为null时新建;mPakLen为从buf开头到包尾的长度
        /// </summary>
        public byte[] packge(byte[] buf, int offset)
        {
            byte[] body = mBody.ToArray();
            if (mCommand != 0)
            {
                body = RC4Crypt.RC4.EncryptEx(body);
            }
            int len = HEAD_LENGTH + body.Length;
            // mPakLen includes offset, so after packing at the end of a buffer it gives the offset
            // where a following packet can start.
            mPakLen = offset + len;
            if (buf == null)
            {
                // A buffer that is passed in must already hold offset plus len bytes; it is not
                // grown.
                buf = new byte[mPakLen];
            }
            // Only the low 8 bits of main and sub and the low 16 bits of len fit. Example: main 1,
            // sub 13 and a 6-byte body give len 10 and head 0x010D000A.
            int head = ((mCommand & 0xff) << 24) | ((mSubCommand & 0xff) << 16) | (len & 0xffff);
            Array.Copy(BitConverter.GetBytes(head), 0, buf, offset, HEAD_LENGTH);
            Array.Copy(body, 0, buf, offset + HEAD_LENGTH, body.Length);
            return buf;
        }
    }
}
