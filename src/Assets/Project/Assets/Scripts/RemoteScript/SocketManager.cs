/*
 * Picks and wraps a transport for one server connection. At construction SocketManager chooses a
 * SocketBase implementation: TCP in the Windows and macOS editor or player whatever bTcp says,
 * otherwise UDP when bTcp is false. It then forwards events, connect, send, update and dispose
 * calls to that object. UdpSocketImp drives a native library through P/Invoke: connectServer
 * starts it and Update pumps it. The library reports back through a static callback routed to the
 * latest instance, which turns connection-state codes into SocketBase events and passes user
 * packets on as received data.
 */
using System;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public class SocketManagerInfo
    {
        public string ip;
        public int port;
        public int delay;                          // 延迟处理时间（网络通讯开始），单位毫秒
    }

    public class SocketManager: IDisposable
    {
        private const int HEAD_LENGTH = 4;          // 头协议长度

        private SocketBase m_pSocket;

        /// <summary>
        /// Stores the address and type that connectServer reads later.
        /// </summary>
        public SocketManager(string ip, int port, SocketManagerType _type, bool bTcp)
        {
            mType = _type;
            tcpServerIp = ip;
            tcpPort = port;

            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                m_pSocket = new TcpSocketImp();
            }
            else
            {
                if (!bTcp)
                {
                    m_pSocket = new UdpSocketImp();
                }
                else
                {
                    m_pSocket = new TcpSocketImp();
                }
            }
        }

        // 公开接口 开始 ========================================= 
        public event EventHandler Connected
        {
            // Subscriptions pass straight through to the inner socket, so handlers are attached to
            // and raised by that object.
            add
            {
                if (m_pSocket != null)
                {
                    m_pSocket.Connected += value;
                }
            }
            remove
            {
                if (m_pSocket != null)
                {
                    m_pSocket.Connected -= value;
                }
            }
        }

        public event EventHandler TimeOut
        {
            add
            {
                if (m_pSocket != null)
                {
                    m_pSocket.TimeOut += value;
                }
            }
            remove
            {
                if (m_pSocket != null)
                {
                    m_pSocket.TimeOut -= value;
                }
            }
        }

        public event EventHandler<DataEventArgs> DataReceived
        {
            add
            {
                if (m_pSocket != null)
                {
                    m_pSocket.DataReceived += value;
                }
            }
            remove
            {
                if (m_pSocket != null)
                {
                    m_pSocket.DataReceived -= value;
                }
            }
        }

        public event EventHandler Closed
        {
            add
            {
                if (m_pSocket != null)
                {
                    m_pSocket.Closed += value;
                }
            }
            remove
            {
                if (m_pSocket != null)
                {
                    m_pSocket.Closed -= value;
                }
            }
        }

        public SocketManagerType mType { get; protected set; }

        public string tcpServerIp { get; set; }

        public int tcpPort { get; set; }



        /// <summary>
        /// Hands the stored address and this manager to the inner socket.
        /// </summary>
        public void connectServer()
        {
            m_pSocket.connectServer(tcpServerIp, tcpPort, this);
        }

        /// <summary>
        /// Reuses connectServer with the current tcpServerIp and tcpPort; both are settable, so
        /// changing them first redirects the reconnect.
        /// </summary>
        public void ReconnectServer()
        {
            this.connectServer();
        }

        /// <summary>
        /// Returns false only when there is no inner socket; otherwise it returns the inner
        /// socket's own result.
        /// </summary>
        public bool SendTcpMessage(BaseStructSend msgSend)
        {
            if (m_pSocket != null) return m_pSocket.SendTcpMessage(msgSend);
            return false;
        }

        public bool Isconnected()
        {
            if (m_pSocket != null) return m_pSocket.Isconnected();
            return false;
        }

        public void Update()
        {
            if (m_pSocket != null) m_pSocket.Update();
        }

        public void Dispose()
        {
            if (m_pSocket != null)
            {
                m_pSocket.Dispose();
            }
           
        }
    }

    /// <summary>
    /// 基于360UDP通讯的实现
    /// </summary>
    public class UdpSocketImp : SocketBase
    {
        /// <summary>
        /// First-byte codes in the buffer filled by the native library: 134 marks application data,
        /// and the others are connection-state notices.
        /// </summary>
        private enum ID_CMD
        {
            ID_CONNECTION_REQUEST_ACCEPTED = 16,
            ID_CONNECTION_ATTEMPT_FAILED = 17,
            ID_DISCONNECTION_NOTIFICATION = 21,
            ID_CONNECTION_LOST = 22,
            ID_USER_PACKET_ENUM = 134,
        }

        /// <summary>
        /// Each constructor overwrites this, so the static callback reaches the most recently
        /// created instance; Dispose clears it.
        /// </summary>
        static public UdpSocketImp _Instance = null;
        static TF_CB1 s_NtCb = Nt_Cb;    // 交给原生库的回调，保持引用


        public UdpSocketImp()
        {
            _Instance = this;
        }

        /// <summary>
        /// Status becomes CONNECTING before native init. Acceptance or failure arrives later
        /// through Nt_Cb.
        /// </summary>
        public override void connectServer(string ip, int port, SocketManager mgr)
        {
            base.connectServer(ip, port, mgr);

            m_Status = SOCKET_STATUS.CONNECTING;
            Nt_Init(tcpServerIp, tcpPort, s_Buffer, s_NtCb);
        }

        /// <summary>
        /// Packs the message into the shared buffer, leaving byte 0 free, then writes the
        /// user-packet code there so the receiver can tell data from connection notices. Statistics
        /// are recorded when needSavePack is set, and the method returns true whatever Nt_Send
        /// returns.
        /// </summary>
        public override bool SendTcpMessage(BaseStructSend msgSend)
        {
            byte[] buf = msgSend.packge(s_Buffer, 1);
            if (cybeZo.TSingleton<RemoteManager>.GetInstance().needSavePack)
            {
                ServerPackInfo.GetInstance().AddPackage(msgSend);
            }
            buf[0] = (byte)ID_CMD.ID_USER_PACKET_ENUM;
            Nt_Send(buf, msgSend.mPakLen, msgSend.mReliability);
            return true;
        }

        public override void Update()
        {
            Nt_Update();
        }

        public override bool Isconnected()
        {
            return (Nt_isConnected() == 1);
        }

        /// <summary>
        /// Shuts down the native side, raises Closed, then clears _Instance so later callbacks are
        /// ignored.
        /// </summary>
        public override void Dispose()
        {
            Nt_Shutdown();
            OnClosed();
            _Instance = null;
        }

        /// <summary>
        /// len includes the leading code byte, so a user packet is delivered from offset 1 with
        /// length len - 1; len 21 delivers 20 bytes.
        /// </summary>
        public void Nt_Cb_Imp(int len, byte[] pBuf)
        {
            int cmd = pBuf[0];

            if (cmd != (int)ID_CMD.ID_USER_PACKET_ENUM)
            {
                switch ((ID_CMD)cmd)
                {
                    case ID_CMD.ID_CONNECTION_REQUEST_ACCEPTED:
						
						LogError("Nt_Cb_Imp: ID_CONNECTION_REQUEST_ACCEPTED");
                        OnConnected();
                        break;

                    case ID_CMD.ID_CONNECTION_ATTEMPT_FAILED:
						LogError("Nt_Cb_Imp:  ID_CONNECTION_ATTEMPT_FAILED");
                        OnTimeOut();
                        break;

                    // A disconnect acts only while still connected: it marks CLOSING and asks
                    // RemoteManager to dispose the owning manager later. When already disconnected
                    // it only logs.
                    case ID_CMD.ID_DISCONNECTION_NOTIFICATION:
						{bool bCon=Isconnected();
							LogError("服务器断开连接: ID_DISCONNECTION_NOTIFICATION " + m_Mgr.mType+";bCon="+bCon);
						if(bCon)
						{
                             m_Status = SOCKET_STATUS.CLOSING;
                             TSingleton<RemoteManager>.GetInstance().DelayDisposeSocket(this.m_Mgr);
						}
						}
                        break;

                    // A lost connection only marks CLOSING; it raises no event and schedules no
                    // dispose.
                    case ID_CMD.ID_CONNECTION_LOST:
						LogError("Nt_Cb_Imp:  ID_CONNECTION_LOST");
                        m_Status = SOCKET_STATUS.CLOSING;
                        break;

                    default:
                        break;
                }
            }
            else
            {
                OnDataReceived(pBuf, 1, len - 1);
            }
        }

        /// <summary>
        /// Parses text of the form "cmd:arg", e.g. "134:21" calls Nt_Cb(134, 21). Null input or a
        /// missing colon is ignored; non-numeric parts make int.Parse throw FormatException.
        /// </summary>
        public static void Nt_CbS(string param)
        {
            if (param != null)
            {
                int pos = param.IndexOf(":");
                if (pos != -1)
                {
                    int v1 = int.Parse(param.Substring(0, pos));
                    int v2 = int.Parse(param.Substring(pos + 1));
                    Nt_Cb(v1, v2);
                }
            }
        }

        /// <summary>
        /// cmd is not used. arg0 is passed as the byte length, and the data is read from the shared
        /// buffer handed to Nt_Init. The call is ignored when no instance exists.
        /// </summary>
        public static void Nt_Cb(int cmd, int arg0)
        {
            if (_Instance != null)
            {
                _Instance.Nt_Cb_Imp(arg0, s_Buffer);
            }
        }

        [System.Runtime.InteropServices.DllImport("360Nt")]
        public static extern int Nt_Init(string ip, int port, byte[] pBuf, TF_CB1 fcb);

        [System.Runtime.InteropServices.DllImport("360Nt")]
        public static extern int Nt_Update();

        [System.Runtime.InteropServices.DllImport("360Nt")]
        public static extern int Nt_Update2(byte[] szBuf);

        [System.Runtime.InteropServices.DllImport("360Nt")]
        public static extern int Nt_isConnected();

        [System.Runtime.InteropServices.DllImport("360Nt")]
        public static extern int Nt_Send(byte[] szBuf, int nLen, int reliability);

        [System.Runtime.InteropServices.DllImport("360Nt")]
        public static extern int Nt_Shutdown();

        /// <summary>
        /// Signature the native library calls back with; s_NtCb holds one of these.
        /// </summary>
        public delegate void TF_CB1(int cmd, int arg0);
    }
}
