// Stand-in for the game's public login server (not in this project): it listens on 127.0.0.1 at the port given,
// reads the game's packet frames and answers the public login (main 0, sub 13). Nothing more.
// Frame: a 4-byte little-endian header (bits 31-24 main, 23-16 sub, 15-0 length with the header), then the body
// (RC4 with the game's key when main is not 0; the login is main 0, so plain). A BString is a 2-byte
// little-endian length, then UTF-8 bytes.
// Arguments: port [storyUrl] [siteUrl] [resVersion] [resUrl]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class Program
{
    static string storyUrl = "http://localhost/story";
    static string siteUrl = "http://localhost/site";
    static int resVersion = 1;
    static string resUrl = "http://localhost/res";
    static int lastAccId;

    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: GameServer port [storyUrl] [siteUrl] [resVersion] [resUrl]");
            return 2;
        }
        int port = int.Parse(args[0]);
        if (args.Length > 1) storyUrl = args[1];
        if (args.Length > 2) siteUrl = args[2];
        if (args.Length > 3) resVersion = int.Parse(args[3]);
        if (args.Length > 4) resUrl = args[4];

        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("GameServer: listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Thread t = new Thread(() => Serve(client));
            t.IsBackground = true;
            t.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        string who = client.Client.RemoteEndPoint.ToString();
        Console.WriteLine("GameServer: " + who + " connected");
        try
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] head = new byte[4];
                while (ReadFull(stream, head))
                {
                    int h = BitConverter.ToInt32(head, 0);
                    int main = (h >> 24) & 0xff;
                    int sub = (h >> 16) & 0xff;
                    int len = h & 0xffff;
                    byte[] body = new byte[Math.Max(len - 4, 0)];
                    if (!ReadFull(stream, body))
                    {
                        break;
                    }
                    if (main == 0 && sub == 13 && body.Length >= 6)
                    {
                        int channel = BitConverter.ToInt32(body, 0);
                        int accId = Interlocked.Increment(ref lastAccId);
                        Console.WriteLine("GameServer: login request channel=" + channel + " flags=" + body[4] + " lang=" + body[5] + ", answering account " + accId);
                        byte[] answer = LoginAnswer(accId);
                        stream.Write(answer, 0, answer.Length);
                    }
                    else
                    {
                        Console.WriteLine("GameServer: ignored packet main=" + main + " sub=" + sub + " length=" + len);
                    }
                }
            }
        }
        catch (IOException e)
        {
            Console.WriteLine("GameServer: " + who + " " + e.Message);
        }
        Console.WriteLine("GameServer: " + who + " disconnected");
    }

    // result, type, account id, site URL, story URL, resource version, resource URL (as PublishLoginRev reads it)
    static byte[] LoginAnswer(int accId)
    {
        MemoryStream body = new MemoryStream();
        WriteInt(body, 0);
        WriteInt(body, 0);
        WriteInt(body, accId);
        WriteBString(body, siteUrl);
        WriteBString(body, storyUrl);
        WriteInt(body, resVersion);
        WriteBString(body, resUrl);
        byte[] b = body.ToArray();
        byte[] frame = new byte[4 + b.Length];
        BitConverter.GetBytes((0 << 24) | (13 << 16) | (4 + b.Length)).CopyTo(frame, 0);
        b.CopyTo(frame, 4);
        return frame;
    }

    static void WriteInt(MemoryStream s, int v)
    {
        s.Write(BitConverter.GetBytes(v), 0, 4);
    }

    static void WriteBString(MemoryStream s, string v)
    {
        byte[] b = Encoding.UTF8.GetBytes(v);
        s.Write(BitConverter.GetBytes((ushort)b.Length), 0, 2);
        s.Write(b, 0, b.Length);
    }

    static bool ReadFull(Stream s, byte[] buf)
    {
        int got = 0;
        while (got < buf.Length)
        {
            int n = s.Read(buf, got, buf.Length - got);
            if (n <= 0)
            {
                return false;
            }
            got += n;
        }
        return true;
    }
}
