/*
 * Turns outgoing calls into packets and routes incoming ones. Each Send method gets an ISender for
 * the sub id, which validates and initialises from the caller's arguments and writes them into a
 * BaseStructSend tagged with the main id. The packet then goes to RemoteManager: public and game
 * traffic through SendMessage, combat traffic through SendCombatMessage. Incoming packets go to
 * OnNotifyRemoteEvent, which picks a receiver factory by main id from the table that
 * InitRemoteEvent fills, and runs the receiver. zip decompresses zlib data into a buffer supplied
 * by the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    /// <summary>
    /// 协议发送与接收分发
    /// </summary>
    public class NetManager : TSingleton<NetManager>
    {
        /// <summary>
        /// 公共服协议(main 0)
        /// </summary>
        public void SendToServerPublicProtcol(int sub, params object[] datas)
        {
            BaseStructSend send = _CreateSend(SocketSenderCreator.CreatePulicSender(sub), EMainProtcol.PUBLIC_LOGIN_MAIN, sub, datas);
            if (send != null)
            {
                TSingleton<RemoteManager>.GetInstance().SendMessage(send);
            }
        }

        /// <summary>
        /// 游戏服协议(main 1)
        /// </summary>
        public void SendToSeverMainProtcol(int sub, params object[] datas)
        {
            BaseStructSend send = _CreateSend(SocketSenderCreator.CreateMainSender(sub), EMainProtcol.LOGIN_MAIN_COMMAND, sub, datas);
            if (send != null)
            {
                TSingleton<RemoteManager>.GetInstance().SendMessage(send);
            }
        }

        /// <summary>
        /// 战斗服协议(main 50),发送器与游戏服同表
        /// </summary>
        public void SendToServerCombatProtcol(int sub, params object[] datas)
        {
            BaseStructSend send = _CreateSend(SocketSenderCreator.CreateMainSender(sub), EMainProtcol.PVP_MAIN_COMMAND, sub, datas);
            if (send != null)
            {
                TSingleton<RemoteManager>.GetInstance().SendCombatMessage(send);
            }
        }

        /// <summary>
        /// Returns null on any failure, which the Send methods treat as nothing to send. Only a
        /// missing sender is logged; a refusal from ShouldSend, Init or Write is silent, and Init
        /// is skipped when ShouldSend refuses.
        /// </summary>
        private BaseStructSend _CreateSend(ISender sender, EMainProtcol main, int sub, object[] datas)
        {
            if (sender == null)
            {
                UnityEngine.Debug.LogError("NetManager: no sender main=" + (int)main + " sub=" + sub);
                return null;
            }
            if (!sender.ShouldSend(datas) || !sender.Init(datas))
            {
                return null;
            }
            BaseStructSend send = new BaseStructSend((short)main, (short)sub);
            if (!sender.Write(send))
            {
                return null;
            }
            return send;
        }

        /// <summary>
        /// 收到协议包(主线程),按main找到接收器创建,读取后处理
        /// </summary>
        public void OnNotifyRemoteEvent(BaseStructRev rev, short main, short sub)
        {
            Func<int, IReceriver> creator;
            // A main id with no registered creator is dropped silently, which includes every
            // packet that arrives before InitRemoteEvent runs.
            if (!RemoteEvent.ReceriverCreators.TryGetValue(main, out creator))
            {
                return;
            }
            IReceriver r = creator(sub);
            // Invoke runs only after Read succeeds and ShouldInvoke agrees; a null receiver from
            // the creator means the sub id is not handled.
            if (r != null && r.Read(rev) && r.ShouldInvoke())
            {
                r.Invoke();
            }
        }
    }

    /// <summary>
    /// main → 接收器创建表
    /// </summary>
    public static class RemoteEvent
    {
        internal static Dictionary<short, Func<int, IReceriver>> ReceriverCreators = new Dictionary<short, Func<int, IReceriver>>();

        public static void InitRemoteEvent()
        {
            // Clearing first lets a second call rebuild the table instead of throwing on duplicate
            // keys.
            ReceriverCreators.Clear();
            ReceriverCreators.Add((short)EMainProtcol.CONNECT_MAIN_COMMAND, SocketReceiverCreator.CreatorConnectReceriver);
            ReceriverCreators.Add((short)EMainProtcol.PUBLIC_LOGIN_MAIN, SocketReceiverCreator.CreatorPublishReceriver);
            ReceriverCreators.Add((short)EMainProtcol.LOGIN_MAIN_COMMAND, SocketReceiverCreator.CreatorLoginReceriver);
        }
    }

    /// <summary>
    /// zlib解压,返回解压后长度,出错或outStr放不下时返回0
    /// </summary>
    public static class zip
    {
        public static int Uncompress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen)
        {
            return uncompress(source, sourceLen, outStr, outBuffLen);
        }

        /// <summary>
        /// Same behaviour as Uncompress.
        /// </summary>
        public static int AFC02(byte[] source, int sourceLen, byte[] outStr, int outBuffLen)
        {
            return uncompress(source, sourceLen, outStr, outBuffLen);
        }

        public static int uncompress(byte[] source, int sourceLen, byte[] outStr, int outBuffLen)
        {
            try
            {
                using (ZLibStream z = new ZLibStream(new MemoryStream(source, 0, sourceLen), CompressionMode.Decompress))
                {
                    int total = 0;
                    int n;
                    // Loops because one Read may return fewer bytes than asked; it stops when
                    // outBuffLen bytes are filled or the stream ends.
                    while (total < outBuffLen && (n = z.Read(outStr, total, outBuffLen - total)) > 0)
                    {
                        total += n;
                    }
                    // When the output filled exactly, one more byte is probed to tell "fits" from
                    // "too long". With outBuffLen 100, output of 120 bytes gives 0 and output of
                    // exactly 100 gives 100.
                    if (total == outBuffLen && z.ReadByte() != -1)
                    {
                        return 0;
                    }
                    return total;
                }
            }
            catch (InvalidDataException)
            {
                // Corrupt data gives 0, and so does valid data that decompresses to nothing. A
                // sourceLen beyond source's length still throws, from the MemoryStream
                // constructor.
                return 0;
            }
        }
    }
}
