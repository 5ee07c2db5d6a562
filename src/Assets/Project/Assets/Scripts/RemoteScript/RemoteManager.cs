/*
 * Owns up to three socket connections (publish, game and combat) and turns their byte streams into
 * BaseStructRev messages that NetManager handles during the per-frame UpdateMessage call. The data
 * callback runs SplitPackage under queueLock. SplitPackage joins each read to that socket's
 * leftover bytes, cuts out frames by their 4-byte header, decrypts the bodies, expands compressed
 * batch frames, and appends the messages to mQueue under its SyncRoot; connect, close, timeout and
 * dispose events are queued there too, as CONNECT_MAIN_COMMAND messages. UpdateMessage moves
 * mQueue into mProcessList, dispatches each message, and times the heartbeat waits to raise
 * timeout events. Sends go to the publish socket, or to the game socket when there is no publish
 * socket. A background thread times TCP connects to ping targets, and UpdateMessage then reports
 * one result per call.
 */
#region 模块信息
using cybeZo;
#endregion
#region usings

using System;
using System.Net.Sockets;
using selneRo.DataStruct.Remote;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using selneRo.GameLogic.UILogic.UILogicEventDefine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Threading;
using selneRo.GameLogic;
using System.IO;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.RemoteScript.DataMgr;
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic;
#endregion

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public class RemoteManager : TSingleton<RemoteManager>,IDisposable
    {
        /// <summary>
        /// autoIp and autoPort hold the last game server address that ConnectGameServer used, so
        /// ReConnectGameServer can reach it again.
        /// </summary>
        public string autoIp = string.Empty;
        public int autoReconect = 0;
        public int autoPort = 0;
        /// <summary>
        /// Every frame starts with a 4-byte header that packs the main command, the sub command and
        /// the total frame length.
        /// </summary>
        const int HEAD_LENGTH = 4;
        public bool isLoginOut = false;
        public DateTime mStartTime;
        /// <summary>
        /// Set when the combat stream is judged corrupt; UpdateMessage sends one PVP sync request
        /// and then clears it.
        /// </summary>
        public bool needSync = false;
            
        /// <summary>
        /// When true, UpdateMessage also records each dispatched non-connection message in
        /// ServerPackInfo.
        /// </summary>
        public bool needSavePack = false;

        #region SocketsEvents

        /// <summary>
        /// Decompressor signature; Enqueue treats a return value above 0 as the decompressed byte
        /// count and anything else as failure.
        /// </summary>
        private delegate int t_uncompress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen);

        t_uncompress _uncompress;
        private int reenter;
        /// <summary>
        /// Shared between the data callbacks and UpdateMessage, always under its SyncRoot;
        /// mProcessList is the copy that UpdateMessage dispatches after it releases the lock.
        /// </summary>
        List<BaseStructRev> mQueue = new List<BaseStructRev>();
        TBetterList<BaseStructRev> mProcessList = new TBetterList<BaseStructRev>();
        /// <summary>
        /// Serializes SplitPackage calls so that the leftover buffers are not read and replaced by
        /// two callbacks at once.
        /// </summary>
        object queueLock;

        /// <summary>
        /// Holds the tail of the last read that did not form a complete frame, which can be several
        /// bytes. There is one such buffer per socket, because each stream is framed on its own.
        /// </summary>
        byte[] lastLeftBytePublish = null;  //TCP包粘包时，剩余的一个字节将保存到变量lastLeftByte中，下次收到数据包后将先添加到该字节后面，生成一个完整的包，然后进行解析
        byte[] lastLeftByteGame = null;  //TCP包粘包时，剩余的一个字节将保存到变量lastLeftByte中，下次收到数据包后将先添加到该字节后面，生成一个完整的包，然后进行解析
        byte[] lastLeftByteCombat = null;  //TCP包粘包时，剩余的一个字节将保存到变量lastLeftByte中，下次收到数据包后将先添加到该字节后面，生成一个完整的包，然后进行解析
        #endregion
        
        #region 发送发送网络包相关

        public RemoteManager()
        {
            // Registers remote events before any socket exists.
            RemoteEvent.InitRemoteEvent();
            mStartTime = DateTime.Now;
            queueLock = new object();
            int debug = 0;
            if (debug == 1)
                needSavePack= true;

            // The decompressor is picked per platform and is used by Enqueue for compressed batch
            // frames.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                _uncompress = new t_uncompress(zip.Uncompress);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                _uncompress = new t_uncompress(zip.AFC02);
            }
            else
            {
                _uncompress = new t_uncompress(zip.uncompress);
            }

            // The native library is initialized on every platform except the Windows and macOS
            // players and editors.
            if ((Application.platform == RuntimePlatform.WindowsPlayer) ||
                (Application.platform == RuntimePlatform.WindowsEditor) ||
                (Application.platform == RuntimePlatform.OSXPlayer) ||
                (Application.platform == RuntimePlatform.OSXEditor))
            {
            }
            else
            {
                Nt_InitLib();
            }
        }

        public SocketManager publishSocket
        {
            get;
            private set;
        }

        public SocketManager gameSocket
        {
            get;
            private set;
        }

        public SocketManager combatSocket
        {
            get;
            private set;
        }

        /// <summary>
        /// Disposes all three sockets and drops their partial frames and any not-yet-dispatched
        /// process list. mQueue is not cleared, so messages already queued are still dispatched on
        /// the next UpdateMessage.
        /// </summary>
        public void CloseSockets(int nAuto)
        {
            autoReconect = nAuto;
            if (publishSocket != null)
            {
                publishSocket.Dispose();
                publishSocket = null;
            }

            if (gameSocket != null)
            {
                gameSocket.Dispose();
                gameSocket = null;
            }

            if (combatSocket != null)
            {
                combatSocket.Dispose();
                combatSocket = null;
            }

            // A new connection's stream starts at a frame boundary, so stale bytes left here would
            // be put in front of its first read and corrupt the framing.
            lastLeftByteCombat = null;
            lastLeftByteGame = null;
            lastLeftBytePublish = null;
            mProcessList.Clear();
        }

        public void Dispose()
        {
            CloseSockets(0);
        }

        #region ServerConnection
        /// <summary>
        /// Uses PhpRetIp and PhpRetPort when both are non-empty, and the gate server's address
        /// otherwise. Convert.ToInt32 throws when the port text is not a number.
        /// </summary>
        public void ConnectPublishServer()
        {
            ServerInfo serverInfo = TSingleton<ServerInfoManager>.GetInstance().GetPublisGate();
            Debug.Log("_startConnectPublicSer() " + serverInfo);
	    if (serverInfo != null)
	    {
            if (TSingleton<ServerInfoManager>.Instance.PhpRetIp != string.Empty && TSingleton<ServerInfoManager>.Instance.PhpRetPort != string.Empty)
            {
                Debug.Log("php ret ConnectPublishServer ip:" + TSingleton<ServerInfoManager>.Instance.PhpRetIp + "port:" + TSingleton<ServerInfoManager>.Instance.PhpRetPort);
                publishSocket = new SocketManager(TSingleton<ServerInfoManager>.Instance.PhpRetIp, Convert.ToInt32(TSingleton<ServerInfoManager>.Instance.PhpRetPort), SocketManagerType.PUBLISH_SOCKET, true);
            }
            else
            {
                Debug.Log("normal ConnectPublishServer ip:" + serverInfo.Ip + "port:" + serverInfo.Port);
                publishSocket = new SocketManager(serverInfo.Ip, serverInfo.Port, SocketManagerType.PUBLISH_SOCKET, true);
            }
		    // Handlers are attached before connectServer, so events raised while connecting reach
		    // them.
		    publishSocket.Connected += clientTcpSocket_Connected;
		    publishSocket.Closed += clientTcpSocket_Closed;
		    publishSocket.DataReceived += clientTcpSocket_DataReceived;
		    publishSocket.TimeOut += clientTcpSocket_TimeOut;
		    publishSocket.connectServer();
		    TSingleton<UILogicManager>.Instance.RaiseUIEvent(EUILogicEvent.UILogicEvent_ConnectPublicServer, null);
	    }
	    else
	    {
		    // With no gate available, the UI is asked to request one from the "Public" server;
		    // when that is missing too, only errors are logged.
		    Debug.LogError("RemoteManager: ConnectPublishServer :no valid gate serverInfo");
		if (TSingleton<ServerInfoManager>.Instance.GetServerInfo("Public", out serverInfo))
		{
		    Debug.Log("_startConnectPublicSer() 2");
		    TSingleton<UILogicManager>.Instance.RaiseUIEvent(EUILogicEvent.UILogicEvent_RequestPublicGate, serverInfo.Ip);	
		}
		else
		{
		    Debug.Log("_startConnectPublicSer() 3");
		    Debug.LogError("RemoteManager: ConnectPublishServer :no valid public serverInfo");
		}	
	    }
        }

        public void ConnectGameServer(string tcpServerIp, int tcpPort)
        {
            Debug.Log("ConnectGameServer");

            // The publish socket is closed first, so afterwards SendMessage routes general traffic
            // to gameSocket.
            if (publishSocket != null)
            {
                publishSocket.Dispose();
                publishSocket = null;
            }
            // 为reconnect存储ip和端口
            autoIp = tcpServerIp;
            autoPort = tcpPort;

            gameSocket = new SocketManager(tcpServerIp, tcpPort, SocketManagerType.GAME_SOCKET, true);
            gameSocket.Connected += clientTcpSocket_Connected;
            gameSocket.Closed += clientTcpSocket_Closed;
            gameSocket.DataReceived += clientTcpSocket_DataReceived;
            gameSocket.TimeOut += clientTcpSocket_TimeOut;
            gameSocket.connectServer();
            TSingleton<UILogicManager>.Instance.RaiseUIEvent(EUILogicEvent.UILogicEvent_ConnectGameServer, null);
        
        }

        /// <summary>
        /// Reuses the address stored by the last ConnectGameServer; before any such call autoIp is
        /// empty and autoPort is 0.
        /// </summary>
        public void ReConnectGameServer()
        {
            Debug.Log("ReConnectGameServer");
            ConnectGameServer(autoIp, autoPort);

            TSingleton<UILogicManager>.Instance.RaiseUIEvent(EUILogicEvent.UILogicEvent_ReConnectGameServer, null);
        }

        public void ConnectCombatServer(string tcpServerIp, int tcpPort,bool bTcp)
        {
            Debug.Log("ConnectCombatServer=" + tcpServerIp + "," + tcpPort);



            // bTcp is passed to SocketManager as it stands; the publish and game sockets always
            // pass true.
            combatSocket = new SocketManager(tcpServerIp, tcpPort, SocketManagerType.COMBAT_SOCKET, bTcp);
            combatSocket.Connected += clientTcpSocket_Connected;
            combatSocket.Closed += clientTcpSocket_Closed;
            combatSocket.DataReceived += clientTcpSocket_DataReceived;
            combatSocket.TimeOut += clientTcpSocket_TimeOut;
            combatSocket.connectServer();
            TSingleton<UILogicManager>.Instance.RaiseUIEvent(EUILogicEvent.UILogicEvent_ConnectCombatServer, null);
        }

        public void ReConnectCombatServer()
        {
            Debug.Log("ReConnectCombatServer");
            // The combat address and transport come from RemoteDataMgr and are not stored in this
            // class.
            ConnectCombatServer(TSingleton<RemoteDataMgr>.GetInstance().CombatServerIp, TSingleton<RemoteDataMgr>.GetInstance().CombatServerPort, TSingleton<RemoteDataMgr>.GetInstance().CombatTcp);
        }

        public void DisposeGameServer()
        {
            Debug.Log("DisposeGameServer");
            if (gameSocket != null)
            {
                gameSocket.Dispose();
                gameSocket = null;
            }
        }

        public void DisposeCombatServer()
        {
            Debug.Log("DisposeCombatServer");
            if (combatSocket != null)
            {
                combatSocket.Dispose();
                combatSocket = null;
            }
        }

        /// <summary>
        /// Disposal is deferred: a DISPOSE connection message is queued and acted on when
        /// NetManager receives it from UpdateMessage.
        /// </summary>
        public void DelayDisposeSocket(SocketManager socketManager)
        {
            EnqueueImp(new BaseStructRev((short)EMainProtcol.CONNECT_MAIN_COMMAND, (short)ConnectCommand.DISPOSE, socketManager));
        }

        public void DisposeSocket(SocketManagerType sType)
        {
            // Each branch nulls its field, so later sends and UpdateMessage skip that socket.
            if (sType == SocketManagerType.PUBLISH_SOCKET)
            {
                if (publishSocket!=null)
                {
                    publishSocket.Dispose();
                    publishSocket = null;
                }
            }
            else if (sType == SocketManagerType.GAME_SOCKET)
            {
                if (gameSocket != null)
                {
                    gameSocket.Dispose();
                    gameSocket = null;
                }
            }
            else if (sType == SocketManagerType.COMBAT_SOCKET)
            {
                if (combatSocket != null)
                {
                    combatSocket.Dispose();
                    combatSocket = null;
                }
            }
        }

        public void ReConnectServer()
        {
        }

        /// <summary>
        /// CheckNet runs first, so a pending game timeout becomes a reconnect request before the
        /// send is tried.
        /// </summary>
        public void SendMessage(BaseStructSend mSend)
        {
            //检查是否正常连线状态中
            CheckNet(mSend);
            
            // A public login goes only through the publish socket; without one it is neither sent
            // nor queued, and a failed send is queued only if AppendWaitMessage accepts it.
            if (mSend.mCommand == (short)EMainProtcol.PUBLIC_LOGIN_MAIN)
            {
                if (publishSocket != null)
                {
                    if (!publishSocket.SendTcpMessage(mSend))
                    {
                        AppendWaitMessage(mSend);
                    }
                }
            }
            else
            {
                // Other commands prefer the publish socket over the game socket.
                SocketManager useSock = null;
                if (publishSocket!=null)
                {
                    useSock = publishSocket;
                }
                else if(gameSocket != null)
                {
                    useSock = gameSocket;
                }

                if (useSock != null)
                {
                    bool ret = useSock.SendTcpMessage(mSend);
                    if (!ret)
                    {
                        AppendWaitMessage(mSend);
                    }
                }
                else
                {
                    AppendWaitMessage(mSend);

                    // With no socket at all, every message except the login heartbeat raises a
                    // game disconnect event.
                    if (mSend.mCommand != (short)EMainProtcol.LOGIN_MAIN_COMMAND || mSend.mSubCommand != (short)EPlayerSubProtcol.LOGIN_SUB_HEART)
                    {
                        //此错误常出现在发送时断开连接进行断线判定
                        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.LogicEvent_Disconnect, SocketManagerType.GAME_SOCKET);
                    }
                }
            }
        }
        /// <summary>
        /// Only PVE battle-end requests are kept for resending, and an instance already in the
        /// queue is not added twice.
        /// </summary>
        private void AppendWaitMessage(BaseStructSend mSend)
        {
            if (mSend.mCommand == (short)EMainProtcol.REQ_COMBAT_MAIN_COMMAND && mSend.mSubCommand == (short)EReqCombatSubProtcol.REQCOMBAT_SUB_PVE_BATTLE_END)
            {
                if (!mWaitQueue.Contains(mSend))
                    mWaitQueue.Enqueue(mSend);
            }
        }

        /// <summary>
        /// Heartbeat and hang-up sends are exempt. Any other send turns a flagged game timeout into
        /// BNeedReconnect and clears the timeout flag, so the timeout event can be raised again
        /// later.
        /// </summary>
        void CheckNet(BaseStructSend mSend)
        { 
            //不需要检查连线包
            if ((mSend.mCommand == (short)EMainProtcol.LOGIN_MAIN_COMMAND && mSend.mSubCommand == (short)EPlayerSubProtcol.LOGIN_SUB_HEART) ||
                (mSend.mCommand == (short)EMainProtcol.LOGIN_MAIN_COMMAND && mSend.mSubCommand == (short)EPlayerSubProtcol.USER_NOTIFY_CHAR_HANGUP)) 
                return;
            else
            {
                if (BSendTimeOut)
                {
                    BSendTimeOut = false;
                    BNeedReconnect = true;
                }
            }
        }

        Queue<BaseStructSend> mWaitQueue = new Queue<BaseStructSend>();

        /// <summary>
        /// The queue is first moved into temp because SendMessage puts failed messages back into
        /// mWaitQueue; looping on mWaitQueue directly would never end while a send keeps failing.
        /// </summary>
        public void ReSendMessage()
        {
            Queue<BaseStructSend> temp = new Queue<BaseStructSend>();

            while (mWaitQueue.Count > 0)
            {
                temp.Enqueue(mWaitQueue.Dequeue());
            }
            //不要判断是否公共连接的消息 否则 邮件服务器重连后首先发送查询的消息 不会被重发
            //只要之前发送了有关邮件收发的消息 就重新发送
            while (temp.Count > 0)
            {
                SendMessage(temp.Dequeue());
            }
        }

        /// <summary>
        /// Combat messages are dropped when the combat socket is missing or not connected, and the
        /// send result is ignored.
        /// </summary>
        public void SendCombatMessage(BaseStructSend mSend)
        {
            if (combatSocket != null && combatSocket.Isconnected())
                combatSocket.SendTcpMessage(mSend);
        }
        #endregion

        /// <summary>
        /// fElpaseTime is in seconds and is compared with RECEIVETIME, which is 5 seconds.
        /// </summary>
        public void UpdateMessage(float fElpaseTime)
        {
            if(BWaitCHeart)
            {
                //检查运算完毕应答帧，x秒无应答显示超时
                m_lastCReceiveTime += fElpaseTime;
                // The combat timeout event fires once per wait; BSendCTimeOut and the timer reset
                // only when a PVP message is processed.
                if (m_lastCReceiveTime > RECEIVETIME && !BSendCTimeOut)
                {
					BSendCTimeOut = true;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.UILogicEvent_CombatTimeOut, null);

                    Debug.LogWarning(  MsgRaw_t.CurTimeHHMMSS() + " NET:BSendCTimeOut = true"  );
				}
            }

            if(BWaitHeart)
            {
                //检查无线数据接收帧，x秒无应答显示超时
                m_lastReceiveTime += fElpaseTime;
                // The game timer is reset by every processed message below, including connection
                // events, so the timeout fires only after RECEIVETIME seconds with nothing queued.
                if (m_lastReceiveTime > RECEIVETIME && !BSendTimeOut)
                {
					BSendTimeOut = true;
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.UILogicEvent_GameTimeOut, null);
                    
                    Debug.LogWarning( MsgRaw_t.CurTimeHHMMSS() + " NET:BSendTimeOut = true" );
				}
            }

            if (needSync)
            {
                needSync = false;
                TSingleton<NetManager>.GetInstance().SendToServerCombatProtcol((int)EPvpSubProtcol.PVP_SUB_SYNC_BING, new object[0]);
            }

            if (publishSocket != null)
            {
                // Each socket's Update runs before the queue is drained.
                publishSocket.Update();
            }

            if (gameSocket!=null)
            {
                gameSocket.Update();
            }

            if (combatSocket != null)
            {
                combatSocket.Update();
            }

            // Messages are copied out under the lock and dispatched outside it. Handlers that call
            // EnqueueImp, such as DelayDisposeSocket, add to mQueue and are handled on the next
            // call, not during this loop.
            lock (((System.Collections.ICollection)mQueue).SyncRoot) 
            {
                for (int i = 0; i < mQueue.Count; i++)
                {
                    mProcessList.Add(mQueue[i]);
                }
                mQueue.Clear();
            }
        
            for (int j = 0; j < mProcessList.Count; ++j)
            {
                m_lastReceiveTime = 0;

                BaseStructRev mBase = mProcessList[j];

                //此处不能加TIME来判断要不要解析 !!!
                if( mBase.mCommand != (short)EMainProtcol.CONNECT_MAIN_COMMAND )
                {
                    BNeedReconnect = false;
                }

                // PVP messages act as the combat heartbeat reply and end the combat wait.
                if (mBase.mCommand == (short)EMainProtcol.PVP_MAIN_COMMAND)
                {
                    TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.UILogicEvent_RevCombatHeart, null);
                    RemoteManager.GetInstance().BWaitCHeart = false;
                    m_lastCReceiveTime = 0;
                    BSendCTimeOut = false;
                }

                TSingleton<NetManager>.GetInstance().OnNotifyRemoteEvent(mBase, mBase.mCommand, mBase.mSubCommand);

                if (needSavePack)
                {
                    // This skip comes after dispatch, so it only keeps connection events out of
                    // the recording.
                    if (mBase.mCommand == (short)EMainProtcol.CONNECT_MAIN_COMMAND) //连线包不记录
                        continue;

                    if (mBase.mCommand == (short)EMainProtcol.LOGIN_MAIN_COMMAND && mBase.mSubCommand == (short)EPlayerSubProtcol.LOGIN_SUB_HEART)
                    {
                    }

                    TSingleton<ServerPackInfo>.GetInstance().AddPackage(mBase);
                }
            }
        
            mProcessList.Clear();        
        
            if (needSavePack)
                TSingleton<ServerPackInfo>.GetInstance().Update(fElpaseTime);

            // BNeedSendPing is the handoff from the ping thread; each call sends one result.
            if (BNeedSendPing)
            {
                SendCombatServerPing();
            }
        }

        #region PING
        /// <summary>
        /// PingDict lists the ping targets by id; WaitPingDict is the working copy for one
        /// measuring run and is emptied as results are sent.
        /// </summary>
        public Dictionary<int, SocketManagerInfo> PingDict = new Dictionary<int,SocketManagerInfo>();

        public Dictionary<int, SocketManagerInfo> WaitPingDict = new Dictionary<int, SocketManagerInfo>();

        /// <summary>
        /// Each target is probed on port 80 with a 3000 ms default delay; adding an existing id
        /// only replaces its ip.
        /// </summary>
        public void AddPingIp(int id ,string ip )
        {
            if (!PingDict.ContainsKey(id))
            {
                PingDict[id] = new SocketManagerInfo();
            }

            PingDict[id].ip = ip;
            PingDict[id].port = 80 ;
            PingDict[id].delay = 3000;
        }

        public void PingCombatServer( )
        {
            // A new run starts only when the previous run's results have all been sent, so
            // requests made during a run are ignored.
            if (WaitPingDict.Count == 0)
            {
                foreach (int id in PingDict.Keys)
                {
                    WaitPingDict[id] = new SocketManagerInfo();
                    WaitPingDict[id].ip = PingDict[id].ip;
                    WaitPingDict[id].port = PingDict[id].port;
                    WaitPingDict[id].delay = PingDict[id].port;
                }

                // The thread is not joined; its only output is the WaitPingDict delays plus
                // BNeedSendPing.
                Thread work = new Thread(ThreadPingCombatServer);
                work.Start();
            }
        }

        //检测接受包的时间 用于超时断线判定
        public float RECEIVETIME = 5.0f;
        /// <summary>
        /// Sets RECEIVETIME, the number of seconds without messages before UpdateMessage raises a
        /// timeout.
        /// </summary>
        public void setReceiveTime(bool bIsLoading)
        {
            if (bIsLoading)
            {
                RECEIVETIME = 5.0f;
            }
            else
            {
                RECEIVETIME = 5.0f;
            }
        }

        /// <summary>
        /// Makes five timed blocking TCP connects to each target, and a failed attempt counts as
        /// 3000 ms. The delay is the mean of the three samples left after dropping one maximum and
        /// one minimum.
        /// </summary>
        void ThreadPingCombatServer()
        {
            // 执行数
            int count = 5;
            int[] time = new int[count];
            int imin, imax;
            foreach (int id in WaitPingDict.Keys)
            {
                int ndelay = 0;
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        using Socket sSend = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        sSend.Blocking = true;
                        System.Net.IPAddress ip = System.Net.IPAddress.Parse(WaitPingDict[id].ip);
                        System.Net.IPEndPoint point = new System.Net.IPEndPoint(ip, WaitPingDict[id].port);
                        Stopwatch stopWatch = new Stopwatch();
                        stopWatch.Start();
                        sSend.Connect(point);
                        stopWatch.Stop();
                        time[i] = (int)stopWatch.Elapsed.TotalMilliseconds;
                        sSend.Close();
                        // Waits 10 ms between attempts before the next connect.
                        System.Threading.Thread.Sleep(10);
                    }
                    catch (Exception e) { 
                        UnityEngine.Debug.Log("tcpping=" + e); time[i] = 3000; 
                    }
                }

                //减去最大和最小
                imax = 0;
                imin = 0;
                // The two indices always differ: with both starting at 0, the first pass moves one
                // of them. For 40, 50, 3000, 45, 60 the loop picks imax=2 and imin=0, leaving
                // 50+45+60=155, and 155/3 gives 51.
                for (int i = 1; i < count; i++)
                {
                    if (time[i] >= time[imax])
                        imax = i;
                    else if (time[i] < time[imin])
                        imin = i;
                }
                time[imin] = 0; time[imax] = 0;
                for (int i = 0; i < count; i++)
                {
                    ndelay += time[i];
                }
                // count-2 is 3, matching the two samples set to zero.
                WaitPingDict[id].delay = ndelay/(count-2);
            }
            BNeedSendPing = true;
        }

        void SendCombatServerPing()
        {
            // Only the first entry is handled before the break. Removing inside a foreach throws
            // once the enumerator advances, and the break leaves before that.
            foreach (int id in WaitPingDict.Keys)
            {
                UnityEngine.Debug.Log("SendCombatServerPing = " + WaitPingDict[id].ip + "/" + WaitPingDict[id].delay);
                // Each result goes to the server as a pair of 16-bit values: the target id and its
                // delay.
                TSingleton<NetManager>.GetInstance().SendToSeverMainProtcol((int)EPlayerSubProtcol.COMBAT_SERVER_PINGLIST, new object[] { (Int16)id, (Int16)WaitPingDict[id].delay });
                WaitPingDict.Remove(id);
                break;
            }

            // The flag is cleared only when every result has been sent, so one result goes out per
            // UpdateMessage call.
            if( WaitPingDict.Keys.Count == 0 )
                 BNeedSendPing = false;
        }

        #endregion PING

        #endregion

        #region 回调
        void clientTcpSocket_TimeOut(object sender, EventArgs e)
        {
            // Socket events become CONNECT_MAIN_COMMAND messages and are dispatched with the data
            // in UpdateMessage order.
            EnqueueImp(new BaseStructRev((short)EMainProtcol.CONNECT_MAIN_COMMAND, (short)ConnectCommand.TimeOut, sender as SocketManager));
        }

        void clientTcpSocket_Connected(object sender, EventArgs e)
        {
            EnqueueImp(new BaseStructRev((short)EMainProtcol.CONNECT_MAIN_COMMAND, (short)ConnectCommand.Connected, sender as SocketManager));
        }

        void clientTcpSocket_Closed(object sender, EventArgs e)
        {
            EnqueueImp(new BaseStructRev((short)EMainProtcol.CONNECT_MAIN_COMMAND, (short)ConnectCommand.DisConnect, sender as SocketManager));
        }

        void clientTcpSocket_DataReceived(object sender, DataEventArgs e)
        {
            // Holds queueLock for the whole split, so the per-socket leftover is read and replaced
            // as one step.
            lock (this.queueLock)
            {
                byte[] bytes = e.Data;
                int index = e.Offset;
                int bufferlength = e.Length;
                this.SplitPackage(bytes, index, bufferlength, sender as SocketManager);
            }
        }
    

        /// <summary>
        /// The leftover buffer is chosen by comparing socket references. A sender that matches none
        /// of the fields gets no prefix, and SetLastByte then keeps nothing, so its tail is
        /// dropped.
        /// </summary>
        void SplitPackage(byte[] bytes, int index, int bufferlength, SocketManager mSocket)
        {
            byte[] lastLeftByte = null;
            byte[] buffer = null;
            if (mSocket == publishSocket)
            {
                lastLeftByte = lastLeftBytePublish;
            }
            else if (mSocket == gameSocket)
            {
                lastLeftByte = lastLeftByteGame;
            }
            else if (mSocket == combatSocket)
            {
                lastLeftByte = lastLeftByteCombat;
            }

            if (lastLeftByte != null && lastLeftByte.Length > 0)// 如果byLastLeftByteG不为空，表示上次收到的数据有剩余的字节没有解析，把两次收到的字节组合起来，再进行解析
            {
                buffer = new byte[lastLeftByte.Length + bufferlength];
                Array.Copy(lastLeftByte, 0, buffer, 0, lastLeftByte.Length);
                //从index 把数据写入buff里面 如果从0开始可能会有丢失
                Array.Copy(bytes, index, buffer, lastLeftByte.Length, bufferlength);
                // Cleared before parsing; it is set again below if an incomplete tail remains.
                SetLastByte(null, mSocket);
            }
            else
            {
                buffer = new byte[bufferlength];
                Array.Copy(bytes, index, buffer, 0, bufferlength);
            }
            int _position = 0;
            // 为了解决粘包问题，需要按协议格式来进行解析，取到数据包长度
            while (_position < buffer.Length )
            {

                // 在粘包时为了防止出现不够四个字节，不再建立一个包，记录下这些字节
                if (_position + HEAD_LENGTH > buffer.Length)
                {
                    //剩余Byte 及在上面几行 lastLeftByte
                    break;
                }
                // Fewer than HEAD_LENGTH remaining bytes break the loop above, so newPackage
                // always has a full header to read.
                BaseStructRev package = null;
                // Returns the next frame start. A null package with an unchanged position means
                // the body has not fully arrived. Corrupt combat data returns the buffer length,
                // which discards the rest of the buffer.
                _position = newPackage(out package, _position, buffer, buffer.Length, mSocket, 1);
                if (package == null)
                {
                    // 如果剩余字节不足一个完整包，跳出循环，保存剩余字节
                    break;
                }
                Enqueue(package, mSocket);
            }
            // 保存这次剩余的字节
            int iLength = buffer.Length - _position;
            if (iLength > 0)
            {
                lastLeftByte = new byte[iLength];
                SetLastByte(lastLeftByte, mSocket);
                Array.Copy(buffer, _position, lastLeftByte, 0, iLength);
            }
        }

        /// <summary>
        /// The header is read as a 32-bit integer in machine byte order: bits 24-31 hold main, bits
        /// 16-23 hold sub, and bits 0-15 hold the frame length including the header. On a
        /// little-endian machine the bytes 10 00 05 03 give 0x03050010, which is main 3, sub 5,
        /// length 16, so the body is 12 bytes.
        /// </summary>
        int newPackage(out BaseStructRev mStruct, int _position, byte[] currentByte, int buffLen, SocketManager mSocket, int tag)
        {
            byte[] b = new byte[4];
            int start = _position + HEAD_LENGTH;

            Array.Copy(currentByte, _position, b, 0, 4);
            int com = BitConverter.ToInt32(b, 0);
            short m = (short)((com >> 16) & 0x0FFFF);
            short main = (short)((m >> 8) & 0x0ff);
            short sub = (short)(m & 0x0ff);
            mStruct = null;
            
            // The length is reduced to the body size; a length field below 4 wraps around in
            // ushort to a large value.
            ushort wLength = (ushort)((com & 0x0FFFF) - HEAD_LENGTH);
            //如果不是socket status 的结构包 那就是坏包处理
            if (main == 0 && sub == 0 && mSocket.mType == SocketManagerType.COMBAT_SOCKET)
            {
                UnityEngine.Debug.LogError(MsgRaw_t.CurTimeHHMMSS() + " NET: newPackage M=" + main + ":S=" + sub + ":L=" + wLength + ":buffLen=" + buffLen + ":mSocket=" + mSocket.mType);
                needSync = true;
                return buffLen;
            }

            if (wLength > 0)
            {
                // With too few bytes, the original position is returned with a null package, so
                // the caller keeps the partial frame. Lengths over 1024 are logged, and on the
                // combat socket lengths over 12288 are treated as corruption.
                if (start + wLength > (buffLen))//接受到的缓存大小不足以容纳长度 说明只读取了一部分过来  退出循环继续读取 
                {
                    if (wLength > 1024)
                    {
                        UnityEngine.Debug.LogError(MsgRaw_t.CurTimeHHMMSS() + " NET: newPackage M=" + main + ":S=" + sub + ":L=" + wLength + ":buffLen=" + buffLen);

                        if (wLength > 1024 * 12 && mSocket.mType == SocketManagerType.COMBAT_SOCKET)
                        {
                            needSync = true;
                            return buffLen;
                        }
                    }

                    return _position;
                }
                //-----------------------------------------
                //构造数据包
                //----------------------------------------
                mStruct = new BaseStructRev(main, sub, mSocket);
                byte[] msg = new byte[wLength];
                Array.Copy(currentByte, start, msg, 0, wLength);
                // Tag 1 marks frames taken straight from the socket. Frames unpacked from a
                // compressed batch pass 0, and main-command 0 bodies are not decrypted either.
                if (tag == 1 && main != 0)
                {

                    //解密
                    msg = RC4Crypt.RC4.DecryptEx(msg);
                }
                mStruct.data = msg;

                _position = start + wLength;
            }
            else
            {
                //构造数据包 无包体
                if (wLength == 0)
                    mStruct = new BaseStructRev(main, sub, mSocket);

                _position = start;
            }

            return _position;
        }

        /// <summary>
        /// Main 0x39 with sub 0 is a compressed batch: its body is decompressed and parsed as a run
        /// of frames, and every other message is queued as it is.
        /// </summary>
        private void Enqueue (BaseStructRev pStruct, SocketManager mSocket)
        {
            if (pStruct.mCommand == 0x39 && pStruct.mSubCommand == 0x00)
            {
                int outLen = 0;
                byte[] OutBuffer = null;
                int ret = 0;
                for (int i = 1; i < 8; i++)
                {
                    // Output sizes grow with i: a 100-byte body tries 1856, 3456 and so on up to
                    // 102656 bytes, stopping at the first size that succeeds. If every try fails,
                    // ret is not above 0, and the batch yields no messages.
                    outLen = (pStruct.data.Length * 8 << i) + 256;
                    OutBuffer = new byte[outLen];
                    ret = _uncompress(pStruct.data, pStruct.data.Length, OutBuffer, outLen);
                    if (ret > 0)
                    {
                        break;
                    }
                }

                int _position = 0;
                while (_position < ret)
                {
                    // 在粘包时为了防止出现不够四个字节，不再建立一个包
                    if (_position + HEAD_LENGTH > ret)
                    {
                        break;
                    }
                    BaseStructRev package = null;
                    // Inner frames use tag 0, so they are not decrypted, and they go straight to
                    // EnqueueImp, so a nested batch is not expanded again.
                    _position = newPackage(out package, _position, OutBuffer, ret, mSocket, 0);
                    if (package == null)
                    {
                        break;
                    }
                    EnqueueImp(package);
                }
            }
            else
            {
                EnqueueImp(pStruct);
            }
        }

        /// <summary>
        /// Every producer appends here under mQueue's SyncRoot, the same lock UpdateMessage uses to
        /// drain the queue.
        /// </summary>
        private void EnqueueImp(BaseStructRev pStruct)
        {
            lock (((System.Collections.ICollection)mQueue).SyncRoot) 
            {
                mQueue.Add(pStruct);
            }
        }

        /// <summary>
        /// Matches the socket by reference; for a socket that is not one of the three fields,
        /// nothing is stored.
        /// </summary>
        void SetLastByte(byte[] mbyte ,SocketManager mSocket)
        {
            if (mSocket == publishSocket)
            {
                lastLeftBytePublish = mbyte;
            }
            else if (mSocket == gameSocket)
            {
                lastLeftByteGame = mbyte;
            }
            else if (mSocket == combatSocket)
            {
                lastLeftByteCombat = mbyte;
            }
        }
        #endregion

        /// <summary>
        /// Entry point of the native library that the constructor initializes on non-desktop
        /// platforms.
        /// </summary>
        [DllImport("360Nt", EntryPoint = "Nt_InitLib")]
        public static extern int Nt_InitLib();

        public bool BNeedSendPing = false;
    
        public bool BReConnected = false;
       
        /// <summary>
        /// 战斗自动重连
        /// </summary>
        public bool BReConnectCombat = false;
       
        /// <summary>
        /// While true, UpdateMessage counts combat silence in m_lastCReceiveTime; processing a PVP
        /// message sets it back to false.
        /// </summary>
        public bool BWaitCHeart = false;
        bool BSendCTimeOut = false;
       
        /// <summary>
        /// While true, UpdateMessage counts game silence in m_lastReceiveTime and raises the game
        /// timeout after RECEIVETIME seconds.
        /// </summary>
        public bool BWaitHeart = false;
        bool BSendTimeOut = false;
      
        /// <summary>
        /// Set by CheckNet after a flagged game timeout, and cleared when any non-connection
        /// message is processed.
        /// </summary>
        public bool BNeedReconnect = false;
       
        public int FPS = 0;

        /// <summary>
        /// Seconds since the last processed message (game) and since the last PVP message (combat),
        /// advanced only while the matching wait flag is set.
        /// </summary>
        public float m_lastReceiveTime = 0;
        public float m_lastCReceiveTime = 0;

        public bool WaitReconnectCombat = false;
       
        public float HEARTNEEDTIME  = 1.0f;

        public TSimpleNotifier<int> ServerDelay = new TSimpleNotifier<int>(0);

    }
}
