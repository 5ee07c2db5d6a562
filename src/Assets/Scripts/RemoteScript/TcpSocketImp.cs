/*
 * 基于Tcp协议的Scoket类
* */
using System;
using System.Net.Sockets;
using System.Net;
using System.IO;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts;
using cybeZo;
using UnityEngine;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public class TcpSocketImp : SocketBase
    {
        /// <summary>
        /// Receive storage, allocated once on the first successful connect with
        /// maxReceiveBuffLength bytes. The same array is then bound to the receive args on every
        /// later connection of this instance, so each receive writes into it again.
        /// </summary>
        protected ArraySegment<byte> Buffer
        {
            get;
            set;
        }
        /// <summary>
        /// Built in the constructor and passed to every BeginSend. Dispose clears it.
        /// </summary>
        private AsyncCallback m_asyncCB;
        
        private Socket clientTcpSocket = null;			//Tcp客户端

        /// <summary>
        /// One SocketAsyncEventArgs serves both the connect and every receive. mRevEvent_Completed
        /// tells them apart by LastOperation, and a reconnect replaces the object.
        /// </summary>
        private SocketAsyncEventArgs mRevEvent;

        public TcpSocketImp()
        {
            m_asyncCB = new AsyncCallback(sendCallback);
        }
        #region Socket
        //与服务器建立连接时是否成功，发送消息收到消息时的回调函数
        public override void connectServer(string ip, int port, SocketManager mgr)
        {
            base.connectServer( ip, port, mgr);

            // A socket that is still connected is left alone, so a repeat call does nothing. A
            // socket that exists but is disconnected is torn down and replaced.
            if (clientTcpSocket != null && clientTcpSocket.Connected)
            {
                return;
            }
            m_Status = SOCKET_STATUS.CONNECTING;
            if (clientTcpSocket != null)
            {
                // The handler is unhooked before Close so the operation that Close aborts on the
                // old args does not call back into mRevEvent_Completed.
                mRevEvent.Completed -= mRevEvent_Completed;
                clientTcpSocket.Close();
                mRevEvent.Dispose();
            }
            clientTcpSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);

            // IPAddress.Parse accepts only an address literal and does no name lookup. With
            // InterNetwork, the address has to be IPv4.
            IPAddress ipaddress = IPAddress.Parse(tcpServerIp);
            IPEndPoint endPoint = new IPEndPoint(ipaddress, tcpPort);

            mRevEvent = new SocketAsyncEventArgs();

            mRevEvent.RemoteEndPoint = endPoint;
            mRevEvent.Completed += new EventHandler<SocketAsyncEventArgs>(mRevEvent_Completed);
            Debug.Log("connectServer==" + tcpServerIp +","+ tcpPort);

            if (!clientTcpSocket.ConnectAsync(mRevEvent))//同步完成时不会回调Completed
            {
                ProcessConnect(clientTcpSocket, null, mRevEvent);
            }
        }
        /// <summary>
        /// Sends use BeginSend and never use this args object, so any operation other than Connect
        /// is handled as a receive.
        /// </summary>
        void mRevEvent_Completed(object sender, SocketAsyncEventArgs e)
        {
            if (e.LastOperation == SocketAsyncOperation.Connect)
            {
                ProcessConnect(sender as Socket, null, e);
            }
            else
            {
                ProcessReceive(e);
            }
        }
        /// <summary>
        /// On any connect error, whatever the code, this reports a timeout through OnTimeOut and
        /// logs the error. On success it sets CONNECTED, binds the receive buffer, notifies
        /// OnConnected and only then starts receiving, so listeners learn of the connection before
        /// any data arrives.
        /// </summary>
        protected void ProcessConnect(Socket socket, object state, SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.WouldBlock)
            {
                LogError("ProcessConnect SocketException=" + e.SocketError.ToString());
            }
            if (e != null && e.SocketError != SocketError.Success)
            {
                OnTimeOut();
                LogError(new SocketException((int)e.SocketError));
                return;
            }

            if (socket == null)
            {
                OnTimeOut();
                LogError(new SocketException((int)SocketError.ConnectionAborted));
                return;
            }
            if (e == null)
            {
                e = new SocketAsyncEventArgs();
            }
            m_Status = SOCKET_STATUS.CONNECTED;

            if (Buffer.Array == null)
            {
                Buffer = new ArraySegment<byte>(new byte[maxReceiveBuffLength], 0, maxReceiveBuffLength);
            }
            // The connect used no buffer, so the same args needs the buffer attached before its
            // first ReceiveAsync.
            e.SetBuffer(Buffer.Array, Buffer.Offset, Buffer.Count);

            OnConnected();

            StartReceive();
        }
        /// <summary>
        /// Receive loop. When ReceiveAsync is pending, Completed later calls ProcessReceive. When
        /// it finishes synchronously, ProcessReceive is called here directly, and each
        /// ProcessReceive posts the next receive.
        /// </summary>
        private void StartReceive()
        {
            if (clientTcpSocket == null)
            {
                return;
            }
            bool pending;
            try
            {
                pending = clientTcpSocket.ReceiveAsync(mRevEvent);
            }
            catch (SocketException e)
            {
                LogError("StartReceive::SocketException " + e.ErrorCode);
                return;
            }
            catch (Exception e)
            {
                // ObjectDisposedException and NullReferenceException are only logged, which covers
                // a receive that runs during or after Dispose. Any other error marks the socket
                // CLOSING and asks RemoteManager for a delayed disposal.
                if (e is ObjectDisposedException)
                {
                    Debug.Log(e.Message);
                }
                else if (e is NullReferenceException)
                {
                    Debug.Log(e.Message);
                }
                else
                {
                    m_Status = SOCKET_STATUS.CLOSING;
                    TSingleton<RemoteManager>.GetInstance().DelayDisposeSocket(m_Mgr);
                }
                return;
            }
            
            if (!pending)
            {
                ProcessReceive(mRevEvent);
            }
        }
        private void ProcessReceive(SocketAsyncEventArgs e)
        {
            if (e.SocketError == SocketError.WouldBlock)
            {
                LogError("ProcessReceive:1SocketException=" + e.SocketError.ToString()+","+m_Mgr.mType);
            }
            // Any socket error, or a zero-byte receive below (the peer closed its side), takes the
            // same path: mark CLOSING and hand disposal to RemoteManager instead of disposing
            // here.
            if (e.SocketError != SocketError.Success)
            {
                LogError("ProcessReceive:2SocketException=" + e.SocketError.ToString() + "," + m_Mgr.mType);
                m_Status = SOCKET_STATUS.CLOSING;
                TSingleton<RemoteManager>.GetInstance().DelayDisposeSocket(m_Mgr);
                return;
            }
            if (e.BytesTransferred == 0)
            {
                LogError("服务器断开连接" + m_Mgr.mType);
                m_Status = SOCKET_STATUS.CLOSING;
                TSingleton<RemoteManager>.GetInstance().DelayDisposeSocket(m_Mgr);
                return;
            }
            // The data is handed on before the next receive is posted, because that receive writes
            // into the same buffer.
            OnDataReceived(e.Buffer, e.Offset, e.BytesTransferred);
            StartReceive();
        }
        /// <summary>
        /// Returns false without sending when there is no socket, and disposes first when the
        /// socket is no longer connected. A true result only means the send was started.
        /// </summary>
        public override bool SendTcpMessage(BaseStructSend msgSend)												//发送数据
        {
            if (clientTcpSocket == null)
            {
                return false;
            }
            if (clientTcpSocket.Connected == false)
            {
                Dispose();
                return false;
            }
            // Only the first mPakLen bytes of the packed array are sent. When needSavePack is set,
            // each message is also recorded in ServerPackInfo.
            byte[] bytes = msgSend.packge(null, 0);
            if (TSingleton<RemoteManager>.GetInstance().needSavePack)
            {
                TSingleton<ServerPackInfo>.GetInstance().AddPackage(msgSend);
            }
            // The socket itself is passed as state, so the callback ends the send on the socket
            // that started it.
            clientTcpSocket.BeginSend(bytes, 0, msgSend.mPakLen, 0, m_asyncCB, clientTcpSocket);
            return true;
        }
        public override bool Isconnected()
        {
            if (clientTcpSocket == null)
            {
                return false;
            }
            else
            {
                return clientTcpSocket.Connected;
            }
        }
        /// <summary>
        /// Exceptions from EndSend are only logged. A zero-byte send disposes the connection. After
        /// a good send, the first queued message in mNeedSendMsg is sent and then removed, so the
        /// queue drains one message per completed send.
        /// </summary>
        private void sendCallback(IAsyncResult asyncSend)
        {
            Socket clientSocket = (Socket)asyncSend.AsyncState;
            int bytesSent;
            try
            {
                bytesSent = clientSocket.EndSend(asyncSend);
            }
            catch (Exception e)
            {
                LogError("sendCallback::" + e.Message);
                return;
            }
            if (bytesSent == 0)
            {
                LogError("Send err bytesSent == 0!");
                Dispose();
                return;
            }
            if (mNeedSendMsg.Count > 0)
            {
                SendTcpMessage(mNeedSendMsg[0]);
                mNeedSendMsg.RemoveAt(0);
            }
        }
        /// <summary>
        /// Exceptions from Shutdown and Close are swallowed so teardown always reaches OnClosed.
        /// OnClosed runs even when there was no socket, so each call to Dispose raises it.
        /// </summary>
        public override void Dispose()
        {
            if (clientTcpSocket != null)
            {
                try
                {
                    clientTcpSocket.Shutdown(SocketShutdown.Both);
                }
                catch
                {
                }
                finally
                {
                    try
                    {
                        if (clientTcpSocket != null)
                        {
                            clientTcpSocket.Close();
                        }
                    }
                    catch
                    {
                    }
                }
                if (mRevEvent != null)
                {
                    mRevEvent.Dispose();
                    mRevEvent = null;
                }
            }
            clientTcpSocket = null;

            OnClosed();
            m_asyncCB = null;
        }
        #endregion
    }
}
