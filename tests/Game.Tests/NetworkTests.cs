/*
 * Drives RemoteManager's TCP sockets against a loopback listener that plays the server, sending
 * and reading hand-built frames. Each frame starts with a little-endian int: the main command in
 * the top byte, the sub-command in the next, and the total length, header included, in the low 16
 * bits. Tests observe events through UILogicManager listeners that Listen records and Dispose
 * removes. The singleton RemoteManager is closed and pumped before and after each test, so no
 * socket or queued event crosses tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// RemoteManager's sockets against a peer in the test, on loopback; the queue is pumped by UpdateMessage
    /// (as ThirdPtfMgr.Update does) or by frames.
    public class NetworkTests : IDisposable
    {
        readonly RemoteManager remote = RemoteManager.GetInstance();
        /// <summary>
        /// Port 0 lets the system pick a free port; Port reads the chosen one back after Start.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Every handler added by Listen, so Dispose can take each one out of the process-wide
        /// UILogicManager.
        /// </summary>
        readonly List<KeyValuePair<EUILogicEvent, Action<object>>> listening = new List<KeyValuePair<EUILogicEvent, Action<object>>>();
        readonly List<Socket> peers = new List<Socket>();

        public NetworkTests()
        {
            // Close first, then pump once, so events the close queues are raised now, before this
            // test adds its listeners.
            remote.CloseSockets(0);
            remote.UpdateMessage(0f);
            DropSceneListeners();
            listener.Start();
        }

        public void Dispose()
        {
            remote.CloseSockets(0);
            remote.UpdateMessage(0f);
            foreach (KeyValuePair<EUILogicEvent, Action<object>> l in listening)
                UILogicManager.Instance.RemoveEventListener(l.Key, l.Value);
            foreach (Socket p in peers)
                p.Dispose();
            listener.Stop();
        }

        int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        // ThirdPtfMgr (a scene object) listens for the whole process once started: its login handler closes
        // every socket. Tests other than the login start without it.
        static void DropSceneListeners()
        {
            // Reads the private event table by reflection. The keys are copied into a list so
            // entries can be reassigned while looping. An entry may hold null once its last
            // handler is gone. Using -= removes only the ThirdPtfMgr delegates and keeps other
            // handlers of the same event.
            FieldInfo f = typeof(UILogicManager).GetField("_LogicEventDelegates", BindingFlags.NonPublic | BindingFlags.Instance);
            Dictionary<EUILogicEvent, Action<object>> table = (Dictionary<EUILogicEvent, Action<object>>)f.GetValue(UILogicManager.Instance);
            foreach (EUILogicEvent e in new List<EUILogicEvent>(table.Keys))
                if (table[e] != null)
                    foreach (Delegate d in table[e].GetInvocationList())
                        if (d.Target is ThirdPtfMgr)
                            table[e] -= (Action<object>)d;
        }

        List<object> Listen(EUILogicEvent e)
        {
            List<object> got = new List<object>();
            Action<object> a = p => got.Add(p);
            UILogicManager.Instance.AddEventListener(e, a);
            listening.Add(new KeyValuePair<EUILogicEvent, Action<object>>(e, a));
            return got;
        }

        Socket Accept()
        {
            // Gives the client up to five seconds to connect. The 5 s receive timeout makes a
            // missing reply throw instead of hanging the test.
            Task<Socket> t = listener.AcceptSocketAsync();
            Assert.True(t.Wait(5000), "no connection");
            t.Result.ReceiveTimeout = 5000;
            peers.Add(t.Result);
            return t.Result;
        }

        // Waits (bounded) for the socket threads, running the game's queue meanwhile.
        static void Until(Func<bool> done, Action frame)
        {
            // At most 500 rounds of one frame plus a 10 ms sleep, about five seconds, before the
            // assert fails.
            for (int i = 0; i < 500 && !done(); i++)
            {
                frame();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        void Pump(Func<bool> done)
        {
            Until(done, () => remote.UpdateMessage(0.02f));
        }

        static byte[] Frame(int main, int sub, byte[] body)
        {
            byte[] f = new byte[4 + body.Length];
            // Example: main 1, sub 5 and a 4-byte body give length 8 and the int 0x01050008, sent
            // as 8, 0, 5, 1. The length field has 16 bits, so a frame can be at most 65535 bytes.
            BitConverter.GetBytes(main << 24 | sub << 16 | f.Length).CopyTo(f, 0);
            body.CopyTo(f, 4);
            return f;
        }

        static byte[] Join(params byte[][] parts)
        {
            MemoryStream m = new MemoryStream();
            foreach (byte[] p in parts)
                m.Write(p, 0, p.Length);
            return m.ToArray();
        }

        static byte[] BString(string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            // A ushort byte count precedes the UTF-8 bytes. "站点" takes 6 bytes, so its prefix is
            // 6, 0.
            return Join(BitConverter.GetBytes((ushort)b.Length), b);
        }

        // The public login's answer (0,13) as PublishLoginRev reads it.
        static byte[] LoginAnswer(int result, string site, string story)
        {
            // The fields in the order PublishLoginRev reads them: result, two ints, the site and
            // story strings, an int and a resource string. The success event carries the result.
            return Frame(0, 13, Join(BitConverter.GetBytes(result), BitConverter.GetBytes(0), BitConverter.GetBytes(7),
                BString(site), BString(story), BitConverter.GetBytes(3), BString("http://localhost/res")));
        }

        static byte[] ReadFrame(Socket peer)
        {
            byte[] head = ReadFull(peer, 4);
            // The header's low 16 bits hold the total length, so the body is that length minus the
            // 4 header bytes.
            return Join(head, ReadFull(peer, (BitConverter.ToInt32(head, 0) & 0xffff) - 4));
        }

        static byte[] ReadFull(Socket peer, int n)
        {
            byte[] b = new byte[n];
            // Receive may return fewer bytes than asked, so this loops until all n are in. A
            // return of 0 means the client closed.
            for (int got = 0; got < n; )
            {
                int r = peer.Receive(b, got, n - got, SocketFlags.None);
                Assert.True(r > 0, "peer closed");
                got += r;
            }
            return b;
        }

        static byte[] Copy(byte[] b, int at, int n)
        {
            byte[] c = new byte[n];
            Array.Copy(b, at, c, 0, n);
            return c;
        }

        [Fact]
        public void LoginSceneLogsInAtThePublicServerAndClosesTheSocket()
        {
            string persistent = Path.Combine(Path.GetTempPath(), "nettest-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent);
            ServerInfoManager servers = ServerInfoManager.GetInstance();
            cybeZo.FS.loadXmlNodeListFromStreamingAssetsPath("ServerInfo.xml");
            // Opening with FileShare.None fails while any other handle to the file is open, so
            // this shows the loader closed it.
            File.Open(Application.dataPath + "/StreamingAssets/ServerInfo.xml", FileMode.Open, FileAccess.Read, FileShare.None).Dispose();
            // Points the public-server connect at this test's listener.
            servers.PhpRetIp = "127.0.0.1";
            servers.PhpRetPort = Port.ToString();
            List<string> levels = new List<string>();
            Action<string> onLevel = l => levels.Add(l);
            PlayerLoop.LevelRequested += onLevel;
            List<object> success = Listen(EUILogicEvent.UILogicEvent_NotifyPublicLoginSuccess);
            ThirdPtfMgr.Instance = null;
            GameObject sdk = new GameObject("ThirdPtfMgr");
            GameObject panel = new GameObject("LoginPanel");
            try
            {
                sdk.AddComponent<ThirdPtfMgr>();
                sdk.AddComponent<ThirdPtfCallBack_Android>();
                panel.AddComponent<LoginPanel>();
                Action frame = () => PlayerLoop.Step(0.02f);

                // The first frame runs the new components' start-up, which connects; Accept then
                // picks up that connection.
                frame();
                Socket peer = Accept();
                Until(() => peer.Available >= 10, frame);
                byte[] request = ReadFrame(peer);
                // A header of 10, 0, 13, 0 means total length 10, sub 13, main 0. The channel int
                // and two zero bytes follow.
                Assert.Equal(new byte[] { 10, 0, 13, 0 }, Copy(request, 0, 4));
                Assert.Equal(ResourseManager.ANDROID_CHANNEL, BitConverter.ToInt32(request, 4));
                Assert.Equal(new byte[] { 0, 0 }, Copy(request, 8, 2));

                peer.Send(LoginAnswer(0, "http://localhost/site", "http://localhost/story"));
                Until(() => success.Count > 0, frame);
                Assert.Equal(new object[] { 0 }, success);
                Assert.Equal("http://localhost/site", ResourseManager.Instance.UrlZyzz);
                Assert.Equal("http://localhost/story", ResourseManager.Instance.UrlStoryline);
                Assert.Null(remote.publishSocket);
                // Receive returning 0 means the client shut the connection down after the answer.
                Assert.Equal(0, peer.Receive(new byte[1]));
                Assert.Equal(new[] { "Story" }, levels);
            }
            finally
            {
                PlayerLoop.LevelRequested -= onLevel;
                // Destroying the objects and resetting the singletons and the login flag keep this
                // scene out of later tests. DropSceneListeners removes the handlers the manager
                // added.
                UnityEngine.Object.DestroyImmediate(sdk);
                UnityEngine.Object.DestroyImmediate(panel);
                ThirdPtfMgr.Instance = null;
                LoginMgr.Instance.IsLogin = false;
                DropSceneListeners();
                servers.PhpRetIp = string.Empty;
                servers.PhpRetPort = string.Empty;
                if (Directory.Exists(persistent))
                    Directory.Delete(persistent, true);
            }
        }

        [Fact]
        public void FramingJoinedSplitEmptyAndCompressedPackets()
        {
            List<object> results = Listen(EUILogicEvent.UILogicEvent_NotifyPublicLoginSuccess);
            remote.ConnectGameServer("127.0.0.1", Port);
            Socket peer = Accept();
            // NoDelay sends each piece at once, so the split pieces below tend to arrive as
            // separate reads.
            peer.NoDelay = true;

            // two packets in one read
            peer.Send(Join(LoginAnswer(1, "a", "b"), LoginAnswer(2, "c", "d")));
            Pump(() => results.Count == 2);
            Assert.Equal(new object[] { 1, 2 }, results);

            // one packet over three reads, the header split too
            byte[] split = LoginAnswer(3, "站点", "故事");
            peer.Send(split, 0, 2, SocketFlags.None);
            Thread.Sleep(50);
            remote.UpdateMessage(0.02f);
            peer.Send(split, 2, 7, SocketFlags.None);
            Thread.Sleep(50);
            remote.UpdateMessage(0.02f);
            // Still 2: partial reads of the packet raise nothing yet.
            Assert.Equal(2, results.Count);
            peer.Send(split, 9, split.Length - 9, SocketFlags.None);
            Pump(() => results.Count == 3);
            Assert.Equal("站点", ResourseManager.Instance.UrlZyzz);
            Assert.Equal("故事", ResourseManager.Instance.UrlStoryline);

            // a packet with no body takes its 4 bytes only
            peer.Send(Join(Frame(0, 13, new byte[0]), LoginAnswer(4, "e", "f")));
            Pump(() => results.Count == 4);

            // a batch (0x39,0x00): its body RC4 with the game's key (main not 0), then zlib; inner packets plain
            MemoryStream packed = new MemoryStream();
            // leaveOpen true keeps packed usable after the compressor is disposed; disposing is
            // what writes the last zlib bytes.
            using (ZLibStream z = new ZLibStream(packed, CompressionLevel.Optimal, true))
            {
                byte[] inner = Join(LoginAnswer(5, "g", "h"), LoginAnswer(6, "i", "j"));
                z.Write(inner, 0, inner.Length);
            }
            // The body is compressed first, then encrypted, so the client has to decrypt and
            // inflate it before parsing the inner packets.
            peer.Send(Frame(0x39, 0, RC4Crypt.RC4.EncryptEx(packed.ToArray())));
            Pump(() => results.Count == 6);
            Assert.Equal(new object[] { 1, 2, 3, 4, 5, 6 }, results);
            // The value comes from the last inner packet.
            Assert.Equal("i", ResourseManager.Instance.UrlZyzz);
        }

        [Fact]
        public void ConnectionEventsTimeOutDisconnectAndSendWithoutSocket()
        {
            List<object> timeOuts = Listen(EUILogicEvent.LogicEvent_TimeOut);
            List<object> connected = Listen(EUILogicEvent.UILogicEvent_ConnectGameSuccess);
            List<object> disconnects = Listen(EUILogicEvent.LogicEvent_Disconnect);

            // refused connect
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            remote.ConnectGameServer("127.0.0.1", closedPort);
            Pump(() => timeOuts.Count == 1);
            Assert.Empty(connected);
            // connecting anew, and disposing, close the socket that failed
            Socket refused = ClientSocket(remote.gameSocket);
            remote.gameSocket.ReconnectServer();
            Assert.True(refused.SafeHandle.IsClosed);
            Pump(() => timeOuts.Count == 2);
            refused = ClientSocket(remote.gameSocket);
            remote.CloseSockets(0);
            Assert.True(refused.SafeHandle.IsClosed);
            // Raises the events the close queued, then empties the list so the disconnect counts
            // below start at zero.
            remote.UpdateMessage(0f);
            disconnects.Clear();

            // the peer closes: disconnect raised, the socket disposed
            remote.ConnectGameServer("127.0.0.1", Port);
            Socket peer = Accept();
            Pump(() => connected.Count == 1);

            // a combat wait times out once; the combat heart (50) answers it, and the next wait times out anew
            List<object> combatTimeOuts = Listen(EUILogicEvent.UILogicEvent_CombatTimeOut);
            for (int wait = 1; wait <= 2; wait++)
            {
                // Each round advances 1 s and then RECEIVETIME more, crossing the limit once. The
                // main-50 heart packet clears the wait. The count stays at one after the second
                // round's first second, so the timer starts over.
                remote.BWaitCHeart = true;
                remote.UpdateMessage(1f);
                Assert.Equal(wait - 1, combatTimeOuts.Count);
                remote.UpdateMessage(remote.RECEIVETIME);
                Assert.Equal(wait, combatTimeOuts.Count);
                peer.Send(Frame(50, 0, new byte[0]));
                Pump(() => !remote.BWaitCHeart);
            }
            // The peer closing raises one disconnect carrying GAME_SOCKET and clears gameSocket.
            peer.Close();
            Pump(() => disconnects.Count == 1);
            Assert.Equal(SocketManagerType.GAME_SOCKET, disconnects[0]);
            Assert.Null(remote.gameSocket);

            // no socket: a send is a disconnect, but for (1,1)
            remote.SendMessage(new BaseStructSend(1, 1));
            Assert.Single(disconnects);
            remote.SendMessage(new BaseStructSend(2, 3));
            Assert.Equal(2, disconnects.Count);
            Assert.Equal(2, timeOuts.Count);

            // sends the peer does not read, then the socket closes under them: the failed sends end quietly
            remote.ConnectGameServer("127.0.0.1", Port);
            Accept();
            Pump(() => connected.Count == 2);
            // 200 sends of 60004 bytes each: 15000 ints plus the header, just under the 16-bit
            // length limit. The peer reads none of them. The sends are pending or failing when the
            // socket is disposed, and the sleep lets them end before the test does.
            for (int i = 0; i < 200; i++)
            {
                BaseStructSend big = new BaseStructSend(2, 3);
                for (int j = 0; j < 15000; j++)
                    big.WriteInt(j);
                remote.gameSocket.SendTcpMessage(big);
            }
            remote.DisposeGameServer();
            Thread.Sleep(200);
        }

        static Socket ClientSocket(SocketManager manager)
        {
            // m_pSocket holds a TcpSocketImp, whose clientTcpSocket field is the client's own
            // Socket.
            object imp = typeof(SocketManager).GetField("m_pSocket", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            return (Socket)typeof(TcpSocketImp).GetField("clientTcpSocket", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(imp);
        }

        [Fact]
        public void SentPacketsAreOneFramePlainForPublicAndRc4Otherwise()
        {
            ServerInfoManager servers = ServerInfoManager.GetInstance();
            ServerInfo pub;
            // The configured public entry must already be on loopback. A gate is added only when
            // none exists.
            Assert.True(servers.GetServerInfo("Public", out pub));
            Assert.Equal("127.0.0.1", pub.Ip);
            if (servers.GetPublisGate() == null)
                servers.AddGate(pub.Ip, pub.Port);
            servers.PhpRetIp = "127.0.0.1";
            servers.PhpRetPort = Port.ToString();
            try
            {
                // The overrides are put back straight after this call, so the connect has to read
                // them during it.
                remote.ConnectPublishServer();
            }
            finally
            {
                servers.PhpRetIp = string.Empty;
                servers.PhpRetPort = string.Empty;
            }
            Socket peer = Accept();
            Pump(() => remote.publishSocket.Isconnected());

            BaseStructSend pubSend = new BaseStructSend(0, 20);
            pubSend.WriteInt(0x01020304);
            pubSend.WriteByte(9);
            remote.SendMessage(pubSend);
            // Public packets go out plain: header 9, 0, 20, 0, then the int little-endian as 4, 3,
            // 2, 1, then the byte 9. mPakLen is left at the total length, 9.
            Assert.Equal(new byte[] { 9, 0, 20, 0, 4, 3, 2, 1, 9 }, ReadFrame(peer));
            Assert.Equal(9, pubSend.mPakLen);

            BaseStructSend mainSend = new BaseStructSend(1, 5);
            mainSend.WriteInt(0x01020304);
            remote.SendMessage(mainSend);
            byte[] frame = ReadFrame(peer);
            // For main 1 the header stays plain and only the body is encrypted. Decrypting those 4
            // bytes alone restores them, so this body starts at the beginning of the key stream.
            Assert.Equal(new byte[] { 8, 0, 5, 1 }, Copy(frame, 0, 4));
            Assert.NotEqual(new byte[] { 4, 3, 2, 1 }, Copy(frame, 4, 4));
            Assert.Equal(new byte[] { 4, 3, 2, 1 }, RC4Crypt.RC4.DecryptEx(Copy(frame, 4, 4)));
            // RC4 itself: the classic vector (key "Key", "Plaintext")
            Assert.Equal(new byte[] { 0xBB, 0xF3, 0x16, 0xE8, 0xD9, 0x40, 0xAF, 0x0A, 0xD3 },
                RC4Crypt.RC4.EncryptEx(Encoding.ASCII.GetBytes("Plaintext"), "Key"));
        }

        [Fact]
        public void PacketStatisticsCountPerCommandAndInTotal()
        {
            string dataPath = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
            string persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            string folder = Path.Combine(Path.GetTempPath(), "nettest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            List<object> results = Listen(EUILogicEvent.UILogicEvent_NotifyPublicLoginSuccess);
            try
            {
                Environment.SetEnvironmentVariable("UNITY_DATA_PATH", folder);
                // This Dispose leaves a Log folder under the new data path, and the folder is
                // deleted so only this test's log is read.
                ServerPackInfo.GetInstance().Dispose();
                Directory.Delete(Path.Combine(folder, "Log"), true);
                // needSavePack turns on the counting that the log below shows.
                remote.needSavePack = true;

                remote.ConnectGameServer("127.0.0.1", Port);
                Socket peer = Accept();
                // Two (0,20) packets of 12 bytes each (24 in all), one empty (0,21) of 4 bytes,
                // and the login answer: four received. The answer's event marks that all four have
                // been handled.
                peer.Send(Join(Frame(0, 20, new byte[8]), Frame(0, 21, new byte[0]), Frame(0, 20, new byte[8]), LoginAnswer(0, "a", "b")));
                Pump(() => results.Count == 1);
                for (int i = 0; i < 2; i++)
                {
                    BaseStructSend send = new BaseStructSend(1, 7);
                    send.WriteInt(i);
                    remote.SendMessage(send);
                }
                // Reading both frames makes sure both sends went out before Dispose writes the
                // log.
                ReadFrame(peer);
                ReadFrame(peer);

                // Dispose writes the counts, including the two (1,7) sends at 8 bytes each, 16
                // bytes in all.
                ServerPackInfo.GetInstance().Dispose();
                string log = File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "Log"))[0]);
                Assert.Contains("5秒内收包：0-20，共收了2次,24个字节", log);
                Assert.Contains("5秒内收包：0-21，共收了1次,4个字节", log);
                Assert.Contains("5秒内的收包量=4\n", log);
                Assert.Contains("5秒内发包：1,7，共发了2次,16个字节", log);
                Assert.Contains("5秒内的发包数量=2\n", log);
                FieldInfo sends = typeof(ServerPackInfo).GetField("mSend", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Single(((List<SendInfo>)sends.GetValue(ServerPackInfo.GetInstance())).Find(s => s.mSubCommand == 7).mList);

                // a recorded message keeps its whole 8-byte time
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);
                MsgRawControl record = new MsgRawControl();
                long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                record.Add(3, new byte[] { 1, 2, 3 }, 3);
                long time = record.mAllMsg[0].getTime();
                Assert.InRange(time, before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                record.Save();
                byte[] saved = File.ReadAllBytes(Directory.GetFiles(folder, "*.rec")[0]);
                // The saved file is 17 bytes, with the int 11 at offset 2 and the full 64-bit time
                // at offset 6.
                Assert.Equal(17, saved.Length);
                Assert.Equal(11, BitConverter.ToInt32(saved, 2));
                Assert.Equal(time, BitConverter.ToInt64(saved, 6));
            }
            finally
            {
                // The flag and both paths are restored even when an assert fails, so later tests
                // see the process as it was.
                remote.needSavePack = false;
                Environment.SetEnvironmentVariable("UNITY_DATA_PATH", dataPath);
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", persistent);
                Directory.Delete(folder, true);
            }
        }
    }
}
