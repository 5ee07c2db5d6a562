/*
 * Collects traffic statistics for sent and received packets and appends a text report at regular
 * intervals. The AddPackage overloads group packets by their command and subcommand pair into
 * SendInfo and RevInfo entries. Each packet adds to that entry's lifetime totals, to its
 * per-window counters and to the class-wide running totals. Update adds up frame time, and once
 * more than five seconds have passed, WriteInfo reports the window deltas, the five busiest pairs
 * in each direction and the grand totals, then clears the per-window counters. Dispose writes one
 * last report. The two rate queries instead read timestamped messages held by the MsgRawControl
 * instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.RemoteScript
{
    public class ServerPackInfo : TSingleton<ServerPackInfo>, IDisposable
    {
        /// <summary>
        /// Report interval in seconds, checked against countTimes in Update.
        /// </summary>
        const float countDuring = 5.0f;
        /// <summary>
        /// Running byte and packet totals in each direction since construction; the matching
        /// lastCount fields hold their values as of the previous report so WriteInfo can print the
        /// difference for one window.
        /// </summary>
        int totleSendSize;
        int totleRevSize;
        int lastCountSendSize;
        int lastCountRevSize;
        int totleSendCount;
        int totleRevCount;
        int lastCoutSendCount;
        int lastCountRevCount;

        /// <summary>
        /// Holds the timestamped raw messages for the two rate queries; both read its list from the
        /// end backward, so it is expected to be in ascending time order.
        /// </summary>
        MsgRawControl m_MsgRawControl = new MsgRawControl();

        /// <summary>
        /// One entry per distinct command/subcommand pair, found by linear search in AddPackage and
        /// re-sorted by WriteInfo at each report.
        /// </summary>
        List<SendInfo> mSend = new List<SendInfo>();
        List<RevInfo> mRev = new List<RevInfo>();
        /// <summary>
        /// Seconds accumulated since the last periodic report.
        /// </summary>
        float countTimes = 0.0f;
        public ServerPackInfo()
        {

        }

        /// <summary>
        /// Returns average bytes per second over the last five seconds. Messages of 100, 200 and
        /// 200 bytes inside the window give 500 / 5 = 100; an empty window returns 0.
        /// </summary>
        public float getLastPackRate()
        {
            // Current time in milliseconds since the 1970 epoch offset, the same unit getTime is
            // compared in.
            long tiknow = (DateTime.UtcNow.Ticks - MsgRaw_t.time1970_Ticks)/ TimeSpan.TicksPerMillisecond;
            long lasttime = tiknow - 5000;
            float rate = 0.0f;
            // Walks from newest to oldest and stops at the first message older than the window, so
            // an in-window entry placed before an older one would not be counted.
            for (int i = m_MsgRawControl.mAllMsg.Count - 1; i >= 0; --i)
            {
                if (m_MsgRawControl.mAllMsg[i].getTime() < lasttime)
                {
                    break;
                }
                rate += m_MsgRawControl.mAllMsg[i].getMsgSize();
            }
            if (rate > 0.0f)
            {
                return rate / 5f;
            }
            return 0.0f;
        }

        /// <summary>
        /// Sums the sizes of messages whose timestamp falls in the given whole second, with second
        /// in the same unit as getTime() / 1000; returns 0 when none match. Null entries are
        /// skipped.
        /// </summary>
        public long getPackMsgSize(long second)
        {
            long rate = 0;
            for (int i = m_MsgRawControl.mAllMsg.Count - 1; i >= 0; --i)
            {
                if (m_MsgRawControl.mAllMsg[i] != null)
                {
                    // Integer division drops the milliseconds, e.g. 12345 ms becomes second 12.
                    long time = m_MsgRawControl.mAllMsg[i].getTime() / 1000;
                    if (time == second)
                    {
                        rate += m_MsgRawControl.mAllMsg[i].getMsgSize();
                    }
                    // Scanning newest first, the first older message ends the search; newer
                    // messages are passed over without being counted.
                    if (time < second)
                    {
                        break;
                    }
                }
            }
            return rate;
        }

        public void AddString(byte type, string s)
        {
        }

        public void AddMsgRaw(byte type, byte[] p, int length)
        {
        }

        public void SaveMsgRaw()
        {
        }

        public void Dispose()
        {
            WriteInfo();
        }

        /// <summary>
        /// fElpaseTime is in seconds. The test is strictly greater than, so a total of 5.02
        /// triggers a report and then resets to zero, dropping the 0.02 overshoot.
        /// </summary>
        public void Update(float fElpaseTime)
        {
            countTimes += fElpaseTime;
            if (countTimes > countDuring)
            {
                WriteInfo();
                countTimes = 0.0f;
            }
        }

        /// <summary>
        /// Appends the given text to the same session log file that WriteInfo uses, only in the
        /// Windows editor or player; on other platforms it does nothing.
        /// </summary>
        public void WritePack(string str)
        {
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // The Log folder under Application.dataPath is created first because
                // File.AppendAllText throws when the directory is missing.
                DirectoryInfo info = new DirectoryInfo(Application.dataPath + "/Log");
                if (!info.Exists)
                {
                    info.Create();
                }
                // The name comes from RemoteManager's start time, so every write in one session
                // goes to one file. Fields are joined without padding, with a single underscore
                // between day and hour.
                DateTime time = TSingleton<RemoteManager>.GetInstance().mStartTime;
                string filename = "Log_" + time.Year.ToString() + "" + time.Month.ToString() + "" + time.Day.ToString() + "_" + time.Hour.ToString() + ""
                            + time.Minute.ToString() + "" + time.Second.ToString();
                System.IO.File.AppendAllText(Application.dataPath + "/Log/" + filename + ".txt", str);
            }
        }

        /// <summary>
        /// Builds the report string. Order matters: deltas are printed before the lastCount
        /// snapshot is taken, and ranking by mCountCount happens before those counters are cleared.
        /// </summary>
        void WriteInfo()
        {
            string str = string.Empty;
            str += "总时间==============================" + Time.time + "秒\n";
            str += "5秒内的发包数量=" + (totleSendCount - lastCoutSendCount) + "\n";
            str += "5秒内的发包字节数=" + (totleSendSize - lastCountSendSize) + "\n";
            str += "5秒内的收包量=" + (totleRevCount - lastCountRevCount) + "\n";
            str += "5秒内的收包字节数=" + (totleRevSize - lastCountRevSize) + "\n";
            // Snapshot the totals so the next report's deltas cover only the following window.
            lastCountRevSize = totleRevSize;
            lastCountRevCount = totleRevCount;
            lastCountSendSize = totleSendSize;
            lastCoutSendCount = totleSendCount;

            // The comparer negates its result, so entries with the most packets in this window
            // come first.
            mSend.Sort(new SendComparer(SendComparer.ComparerType.mCountCount));
            for (int i = 0; i < mSend.Count; ++i)
            {
                // Breaking after index 4 limits the listing to five lines; with fewer entries all
                // of them are listed.
                if (i < 5)
                {
                    str += "5秒内发包：" + mSend[i].mCommand + "," + mSend[i].mSubCommand + "，共发了" + mSend[i].mCountCount + "次," + mSend[i].mCountLenth + "个字节\n";
                    if (i == 4)
                    {
                        break;
                    }
                }
            }
            mRev.Sort(new RevComparer(RevComparer.ComparerType.mCountCount));
            for (int i = 0; i < mRev.Count; ++i)
            {
                if (i < 5)
                {
                    str += "5秒内收包：" + mRev[i].mCommand + "-" + mRev[i].mSubCommand + "，共收了" + mRev[i].mCountCount + "次," + mRev[i].mCountLenth + "个字节\n";
                    if (i == 4)
                    {
                        break;
                    }
                }
            }
            str += "总发包数量  =" + totleSendCount + "\n";
            str += "总发包字节数=" + totleSendSize + "\n";
            str += "总收包数量  =" + totleRevCount + "\n";
            str += "总收包字节数=" + lastCountRevSize + "\n";
            str += "总通信包数量=" + (totleSendCount + totleRevCount) + "个数据包\n";
            // Dividing by 1024.0f prints kilobytes as a float, e.g. 3072 total bytes prints 3.
            str += "总通信字节数=" + (lastCountRevSize + totleSendSize)/1024.0f + "KB\n";

            // Only the window counters are cleared; totleLength and totleCount keep growing for
            // the life of the instance.
            for (int i = 0; i < mSend.Count; ++i)
            {
                mSend[i].mCountCount = 0;
                mSend[i].mCountLenth = 0;
            }
            for (int i = 0; i < mRev.Count; ++i)
            {
                mRev[i].mCountCount = 0;
                mRev[i].mCountLenth = 0;
            }

            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                DirectoryInfo info = new DirectoryInfo(Application.dataPath + "/Log");
                if (!info.Exists)
                {
                    info.Create();
                }
                DateTime time = TSingleton<RemoteManager>.GetInstance().mStartTime;
                string filename = "Log_" + time.Year.ToString() + ""+time.Month.ToString() + "" + time.Day.ToString() + "_" + time.Hour.ToString() + ""
                            + time.Minute.ToString() + "" + time.Second.ToString();
                System.IO.File.AppendAllText(Application.dataPath +"/Log/"+ filename+ ".txt", str);
            }
        }

        /// <summary>
        /// Receive side: each packet counts as its data length plus four bytes, or four alone when
        /// data is null. A 20-byte payload adds 24 to the pair's totals and to totleRevSize. A
        /// matching pair returns early.
        /// </summary>
        public void AddPackage(BaseStructRev mPackage)
        {
            for (int i = 0; i < mRev.Count; ++i)
            {
                if (mRev[i].mCommand == mPackage.mCommand && mRev[i].mSubCommand == mPackage.mSubCommand)
                {
                    if (mPackage.data != null)
                    {
                        mRev[i].totleLength += (mPackage.data.Length + 4);
                        mRev[i].mCountLenth += (mPackage.data.Length + 4);
                        totleRevSize += (mPackage.data.Length + 4);
                    }
                    else
                    {
                        mRev[i].totleLength += 4;
                        mRev[i].mCountLenth += 4;
                        totleRevSize += 4;
                    }
                    mRev[i].mCommand = mPackage.mCommand;
                    mRev[i].mSubCommand = mPackage.mSubCommand;
                    mRev[i].totleCount += 1;
                    mRev[i].mCountCount += 1;
                    ++totleRevCount;
                    return;
                }
            }
            // First packet of a new pair: creates the entry and keeps that packet in mList. Later
            // packets of the same pair only update counters, so mList holds just the first one.
            RevInfo info = new RevInfo();
            mRev.Add(info);
            info.mList.Add(mPackage);

            if (mPackage.data != null)
            {
                info.totleLength += (mPackage.data.Length + 4);
                info.mCountLenth += (mPackage.data.Length + 4);
                totleRevSize += (mPackage.data.Length + 4);
            }
            else
            {
                info.totleLength += 4;
                info.mCountLenth += 4;
                totleRevSize += 4;
            }
            info.totleCount += 1;
            info.mCountCount += 1;
            info.mCommand = mPackage.mCommand;
            info.mSubCommand = mPackage.mSubCommand;
            ++totleRevCount;
        }

        /// <summary>
        /// Send side uses the same grouping but takes the size from mPakLen, with no extra header
        /// bytes added.
        /// </summary>
        public void AddPackage(BaseStructSend mPackage)
        {
            for (int i = 0; i < mSend.Count; ++i)
            {
                if (mSend[i].mCommand == mPackage.mCommand && mSend[i].mSubCommand == mPackage.mSubCommand)
                {
                    mSend[i].totleLength += mPackage.mPakLen;
                    mSend[i].mCountLenth += mPackage.mPakLen;
                    mSend[i].mCommand = mPackage.mCommand;
                    mSend[i].mSubCommand = mPackage.mSubCommand;
                    mSend[i].totleCount += 1;
                    mSend[i].mCountCount += 1;
                    totleSendSize += mPackage.mPakLen;
                    ++totleSendCount;
                    return;
                }
            }
            SendInfo info = new SendInfo();
            mSend.Add(info);
            info.mList.Add(mPackage);
            info.totleLength += mPackage.mPakLen;
            info.mCountLenth += mPackage.mPakLen;
            info.totleCount += 1;
            info.mCountCount += 1;
            info.mCommand = mPackage.mCommand;
            info.mSubCommand = mPackage.mSubCommand;
            totleSendSize += mPackage.mPakLen;
            ++totleSendCount;
        }
    }

    /// <summary>
    /// totle fields are lifetime sums; mCountLenth and mCountCount cover the current report window
    /// and are zeroed by WriteInfo.
    /// </summary>
    public class PackInfo
    {
        public short mCommand;
        public short mSubCommand;
        public int totleLength;
        public int totleCount;
        public int mCountLenth;
        public int mCountCount;
    }

    public class SendInfo : PackInfo
    {
        public List<BaseStructSend> mList = new List<BaseStructSend>();
    }

    public class RevInfo : PackInfo
    {
        public List<BaseStructRev> mList = new List<BaseStructRev>();
    }

    /// <summary>
    /// Orders SendInfo entries in descending order of the field chosen at construction. A null
    /// argument throws ArgumentNullException; an unknown type throws ArgumentException.
    /// </summary>
    public class SendComparer : IComparer<SendInfo>
    {
        public enum ComparerType
        {
            mCountLenth,
            mCountCount,
            totleCount,
            totleLength,
        }

        private ComparerType comparerType;

        public SendComparer(ComparerType type)
        {
            comparerType = type;
        }

        public int Compare(SendInfo x, SendInfo y)
        {
            if (x == null)
                throw new ArgumentNullException("x");
            if (y == null)
                throw new ArgumentNullException("y");

            switch (comparerType)
            {
                case ComparerType.mCountCount:
                    // Negating CompareTo reverses the order: x = 3 and y = 7 gives -1, negated to
                    // 1, so x sorts after y.
                    return -x.mCountCount.CompareTo(y.mCountCount);
                case ComparerType.mCountLenth:
                    return -x.mCountLenth.CompareTo(y.mCountLenth);
                case ComparerType.totleCount:
                    return -x.totleCount.CompareTo(y.totleCount);
                case ComparerType.totleLength:
                    return -x.totleLength.CompareTo(y.totleLength);
            }

            throw new ArgumentException("Invalid Compare Type");
        }
    }

    /// <summary>
    /// Same descending ordering as SendComparer, applied to RevInfo entries.
    /// </summary>
    public class RevComparer : IComparer<RevInfo>
    {
        public enum ComparerType
        {
            mCountLenth,
            mCountCount,
            totleCount,
            totleLength,
        }

        private ComparerType comparerType;

        public RevComparer(ComparerType type)
        {
            comparerType = type;
        }

        public int Compare(RevInfo x, RevInfo y)
        {
            if (x == null)
                throw new ArgumentNullException("x");
            if (y == null)
                throw new ArgumentNullException("y");

            switch (comparerType)
            {
                case ComparerType.mCountCount:
                    return -x.mCountCount.CompareTo(y.mCountCount);
                case ComparerType.mCountLenth:
                    return -x.mCountLenth.CompareTo(y.mCountLenth);
                case ComparerType.totleCount:
                    return -x.totleCount.CompareTo(y.totleCount);
                case ComparerType.totleLength:
                    return -x.totleLength.CompareTo(y.totleLength);
            }

            throw new ArgumentException("Invalid Compare Type");
        }
    }
}
