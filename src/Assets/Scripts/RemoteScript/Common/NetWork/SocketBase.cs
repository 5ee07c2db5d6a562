/*
 * Gives socket connections a shared shape. Subclasses record their target through connectServer
 * and implement sending, the connection check and disposal. They report what happens through the
 * protected On* helpers, which raise the public events with the owning SocketManager as sender.
 * DataEventArgs describes a received byte range, from Offset for Length bytes, of an array that it
 * stores as given rather than copying.
 */
using System;
using System.Collections.Generic;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// 数据接收事件参数
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        public DataEventArgs(byte[] data, int offset, int length)
        {
            Data = data;
            Offset = offset;
            Length = length;
        }

        public byte[] Data { get; private set; }

        public int Offset { get; private set; }

        public int Length { get; private set; }
    }

    /// <summary>
    /// Socket基类,事件以SocketManager为sender抛出
    /// </summary>
    public abstract class SocketBase
    {
        public event EventHandler Connected;
        public event EventHandler TimeOut;
        public event EventHandler Closed;
        public event EventHandler<DataEventArgs> DataReceived;

        /// <summary>
        /// s_Buffer is static, so every instance of every subclass shares this one 64 KB array.
        /// </summary>
        protected static byte[] s_Buffer = new byte[64 * 1024];
        protected int maxReceiveBuffLength = 64 * 1024;
        protected SOCKET_STATUS m_Status;
        protected string tcpServerIp;
        protected int tcpPort;
        protected SocketManager m_Mgr;
        protected List<BaseStructSend> mNeedSendMsg = new List<BaseStructSend>();

        /// <summary>
        /// Records the target and the manager used as sender for all later events; an override that
        /// skips this base call leaves m_Mgr null in those events.
        /// </summary>
        public virtual void connectServer(string ip, int port, SocketManager mgr)
        {
            tcpServerIp = ip;
            tcpPort = port;
            m_Mgr = mgr;
        }

        public abstract bool SendTcpMessage(BaseStructSend msgSend);

        public abstract bool Isconnected();

        public abstract void Dispose();

        public virtual void Update()
        {
        }

        protected void OnConnected()
        {
            // Copying the event into a local before the null check means a handler removed between
            // the check and the call cannot cause a call on null.
            EventHandler handler = Connected;
            if (handler != null)
            {
                handler(m_Mgr, EventArgs.Empty);
            }
        }

        protected void OnTimeOut()
        {
            EventHandler handler = TimeOut;
            if (handler != null)
            {
                handler(m_Mgr, EventArgs.Empty);
            }
        }

        protected void OnClosed()
        {
            EventHandler handler = Closed;
            if (handler != null)
            {
                handler(m_Mgr, EventArgs.Empty);
            }
        }

        protected void OnDataReceived(byte[] buf, int offset, int len)
        {
            EventHandler<DataEventArgs> handler = DataReceived;
            if (handler != null)
            {
                // DataEventArgs keeps buf itself, so a handler that holds on to Data sees any
                // later writes to that array.
                handler(m_Mgr, new DataEventArgs(buf, offset, len));
            }
        }

        protected void LogError(object msg)
        {
            UnityEngine.Debug.LogError(msg);
        }
    }
}
