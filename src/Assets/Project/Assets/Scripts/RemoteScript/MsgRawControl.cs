/*
 * Keeps an in-memory list of raw messages and writes them to a binary .rec file. Each message
 * copies its body and records its creation time as milliseconds since the Unix epoch. Save writes
 * every message in the order it was added, as a 14-byte header followed by the body, into a new
 * file named after the local time, and then empties the list.
 */
using UnityEngine;
using selneRo.DataStruct.Remote;
using System.Text;
using cybeZo;
using System;
using System.IO;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
internal class MsgRaw_t
{
    private byte mtype;
    private byte mTag;
    private Int64 tNowMs;
    private byte[] mRev;
    public MsgRaw_t() { }

    public MsgRaw_t(byte type, byte[] p, int length)
    {
        setParam(type, p, length);
	}

    public MsgRaw_t(byte type, string str)
    {
        byte[] p = Encoding.Default.GetBytes(str);
        setParam(type, p, p.Length);
    }

    public static Int64 time1970_Ticks = new DateTime(1970, 1, 1).Ticks;

    public static string CurTimeHHMMSS()
    {
        return DateTime.Now.ToString("T");
    }

    public Int64 getTime() { return tNowMs; }
    public Int64 getMsgSize() { return mRev.Length; }

    public void setParam(byte type, byte[] p, int length)
    {
        mtype = type;

        mRev = new byte[length];
        Array.Copy(p, mRev, length);
        // UtcNow ticks minus the epoch's ticks, divided by 10000 ticks per millisecond, gives Unix
        // time in milliseconds.
        tNowMs = (DateTime.UtcNow.Ticks - time1970_Ticks) / TimeSpan.TicksPerMillisecond;
    }

    public void toFs(FileStream fs)
    {

        // Header layout: [0] type, [1] tag, [2..5] length, [6..13] timestamp, in BitConverter's
        // machine byte order; the tag stays 0 because nothing in the class assigns it.
        byte[] head = new byte[14];//头2个字节直接复制为  别的信息
        head[0] = mtype;
        head[1] = mTag; 

        int idx = 2;
		// The length counts the body plus the 8-byte timestamp, so a 20-byte body is stored as 28.
		int iLength = mRev.Length + 8;
        Array.Copy(BitConverter.GetBytes(iLength), 0, head, 0 + idx, 4);
        
        Array.Copy(BitConverter.GetBytes(tNowMs), 0, head, 4 + idx, 8);
        fs.Write(head, 0, 14);
        fs.Write(mRev, 0, mRev.Length);
    }
};

internal class MsgRawControl
{
    public TBetterList<MsgRaw_t> mAllMsg = new TBetterList<MsgRaw_t>() ;

    public MsgRawControl()
    {
    }

    public void Add(byte type, byte[] p, int length)
    {
        MsgRaw_t mRaw = new MsgRaw_t(type, p, length);
        mAllMsg.Add(mRaw);
    }

    public void AddString(byte type, string s)
    {
        MsgRaw_t mRaw = new MsgRaw_t(type, s);
        mAllMsg.Add(mRaw);
    }

    public void Save()
    {
        Dump();
        // When the list is empty, nothing is written and no file is created.
        if (mAllMsg.Count == 0)
        {
            return;
        }
        string path = Application.persistentDataPath + "/" + DateString() + ".rec";

        FileStream fs = new FileStream(path, FileMode.Create);

        for ( int i = 0; i < mAllMsg.Count; i ++ )
        {
            mAllMsg[i].toFs(fs);
        }

        fs.Flush();
        fs.Close();
        // Cleared only after a successful write, so the next Save starts a new file with only
        // newer messages.
        mAllMsg.Clear();
    }

    void Dump()
    {
        Debug.LogWarning("mAllMsg.Count" + mAllMsg.Count);

        if (mAllMsg.Count == 0)
        {
            return;
        }


    }

    public static string DateString()
    {
        DateTime l = System.DateTime.Now;
        // Fields are not zero-padded, so hour 9, minute 5 and second 7 become "957".
        return "Msg_" + l.Year.ToString() + l.Month.ToString() + l.Day.ToString() + "_" + l.Hour.ToString() + l.Minute.ToString() + l.Second.ToString();
    }
}
}
