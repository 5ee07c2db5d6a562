/*
 * Saves and loads game state as text files under Application.persistentDataPath, and schedules
 * local notifications through SysServer. Each save or load method picks a file name, resolves it
 * with GetChapterPath, and uses writerToTxt or readFromTxt, with JsonWriter and JsonReader turning
 * objects into text and back. GetChapterPath sends chapter files to ConfigData/Chapter_1 or
 * ConfigData/Chapter_2, picked by SystemConfigManager's chapter. When MemoryConfigManager reports
 * a memory restart, it sends them to the selected ProgressData folder instead. AddCurrentMemeroy
 * and CopyMemeroy copy the chapter folder to and from a named ProgressData folder, so a snapshot
 * is just a copy of those files. The height helpers add up DialogueBox heights with spacing that
 * depends on the box type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.Flow;
using UnityEngine;

using selneRo.JsonFx;
using cybeZo;

using System.IO;
using Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll;

/// <summary>
/// 存档与推送工具
/// </summary>
public class GameTool
{
    /// <summary>
    /// 初始化目录
    /// </summary>
    public static void InitDir()
    {
        // Every folder lives under persistentDataPath, and the trailing slash lets the folder
        // names below be appended directly.
        string curpath = Application.persistentDataPath + "/";
        //剧情目录
        string curpath_process = curpath + "ProgressData";
        DirectoryInfo dirinfo = new DirectoryInfo(curpath_process);
        if (!dirinfo.Exists)
        {
            dirinfo.Create();
        }
        //配置数据
        string curpath_config = curpath + "ConfigData";
        dirinfo = new DirectoryInfo(curpath_process);
        if (!dirinfo.Exists)
        {
            dirinfo.Create();
        }

        // DirectoryInfo.Create also creates any missing parent folders, so this step makes
        // ConfigData together with Chapter_1.
        string curpath_chap1 = curpath_config + "/Chapter_1";
        dirinfo = new DirectoryInfo(curpath_chap1);
        if (!dirinfo.Exists)
        {
            dirinfo.Create();
        }

        string curpath_chap2 = curpath_config + "/Chapter_2";
        dirinfo = new DirectoryInfo(curpath_chap2);
        if (!dirinfo.Exists)
        {
            dirinfo.Create();
        }

    }
    /// <summary>
    /// 读取Txt
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private static string readFromTxt(string path)
    {
        StreamReader reader;
        // Returns null instead of throwing when the file is absent, and callers read null as
        // "nothing saved yet".
        FileInfo ff = new FileInfo(path);
        if (!ff.Exists)
        {
            return null;
        }
        reader = ff.OpenText();
        string result = reader.ReadToEnd();
        reader.Close();
        return result;
    }
    /// <summary>
    /// 在指定时间进行推送
    /// </summary>
    /// <param name="message"></param>
    /// <param name="time"></param>
    /// <param name="isRepeat"></param>
    public static void NotificationMessage(string message, DateTime time, bool isRepeat)
    {
        // Only times later than now are scheduled, and past or current times are dropped without
        // notice. Only hour, minute and second are passed on, so the date part of time is not
        // forwarded.
        if (time > DateTime.Now)
        {
            // isRepeat selects the 6-hour repeat type, and otherwise the notification fires once.
            if (isRepeat)
            {
                SysServer.SetLocalNotification(message, time.Hour, time.Minute, time.Second, SysServer.RepeatType.RepeatType_6Hour);
            }
            else
            {
                SysServer.SetLocalNotification(message, time.Hour, time.Minute, time.Second, SysServer.RepeatType.RepeatType_None);
            }
        }
    }
    public static void NotificationMessageNow(string message,DateTime time)
    {
        // Unlike NotificationMessage, there is no future-time check, and the daily repeat type is
        // always used.
        SysServer.SetLocalNotification(message,time.Hour,time.Minute,time.Second,SysServer.RepeatType.RepeatType_Day);
    }
    public static IEnumerator NotificationMessageWait(string message)
    {
        // The time is taken before the one-second wait, so NotificationMessageNow gets a moment
        // about one second before the call. As an iterator, this runs only when driven, for
        // example by StartCoroutine.
        DateTime t = System.DateTime.Now;
        yield return new WaitForSeconds(1);
        Debug.Log("SystemDateTime" + t.Hour + "." + t.Minute + "." + t.Second + message);
        NotificationMessageNow(message,t);
        yield return null;
    }
    /// <summary>
    /// 关闭推送
    /// </summary>
    public static void CleanNotification()
    {
        SysServer.CancelAllLocalNotifications();
    }
    /// <summary>
    /// 写入Txt
    /// </summary>
    /// <param name="path"></param>
    /// <param name="writer"></param>
    private static void writerToTxt(string path, string writer)
    {
        StreamWriter sw;
        // An existing file is deleted and created again, so the new text fully replaces the old
        // content instead of being appended.
        FileInfo t = new FileInfo(path);
        if (!t.Exists)
        {
            sw = t.CreateText();
        }
        else
        {
            t.Delete();
            sw = t.CreateText();
        }
        sw.Write(writer);
        sw.Close();
    }
    /// <summary>
    /// 读取第几个预制件的高度
    /// </summary>
    /// <param name="dataSource"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public static float getItemHeight(List<DialogueBox> dataSource, int index)
    {
        // Adds up entries 0 to index-1 to give the top offset of item index. A Saying box adds
        // DialogeIconSpace when m_Info is non-null and non-empty, and subtracts DialogeLineSpace
        // when it is not. Every other type adds DecideLineSpace. For example, index 2 over a
        // Saying box of height 60 with an icon, then one of height 40 without, gives 60 +
        // DialogeIconSpace + 40 - DialogeLineSpace. Index 0 gives 0, and an index past Count
        // throws.
        float height = 0f;
        string result = string.Empty;
        for (int i = 0; i < index; i++)
        {
            DialogueBox tempdata = dataSource[i];
            bool bicon = tempdata.m_Info == null ? false : tempdata.m_Info.Length == 0 ? false : true;
            string resulttemp = string.Empty;
            switch (tempdata.m_Type)
            {
                case DialogeBoxType.Saying:
                    if (bicon)
                    {
                        resulttemp = "icon+" + GlobalDefine.DialogeIconSpace.ToString();
                        height += tempdata.height + GlobalDefine.DialogeIconSpace;
                    }
                    else
                    {
                        resulttemp = "label-" + GlobalDefine.DialogeLineSpace.ToString();
                        height += tempdata.height - GlobalDefine.DialogeLineSpace;
                    }
                    break;
                default:
                    resulttemp = "button+" + GlobalDefine.DecideLineSpace.ToString();
                    height += tempdata.height + GlobalDefine.DecideLineSpace;
                    break;
            }
        }
        return height;
    }
    /// <summary>
    /// 从第几个开始，长度是多少。返回高度
    /// </summary>
    /// <param name="dataSource"></param>
    /// <param name="fromIdx">开始数值</param>
    /// <param name="cnt">长度</param>
    /// <returns></returns>
    public static float getItemHeightFrom(List<DialogueBox> dataSource, int fromIdx, int cnt)
    {
        // Uses the same per-type spacing as getItemHeight, but only over entries fromIdx to
        // fromIdx+cnt-1, clipped to the list.
        float height = 0f;
        int start = Math.Max(0, fromIdx);
        // end is worked out from fromIdx, not from start, so a negative fromIdx shortens the
        // range. With fromIdx -2 and cnt 5 on a 10-item list, items 0 to 2 are added. With fromIdx
        // 8 and cnt 5, items 8 and 9 are added.
        int end = Math.Min(fromIdx + cnt, dataSource.Count);
        for (int i = start; i < end; i++)
        {
            DialogueBox tempdata = dataSource[i];
            bool bicon = tempdata.m_Info == null ? false : tempdata.m_Info.Length > 0 ? true : false;
            switch (tempdata.m_Type)
            {
                case DialogeBoxType.Saying:
                    if (bicon)
                    {
                        height += tempdata.height + GlobalDefine.DialogeIconSpace;
                    }
                    else
                    {
                        height += tempdata.height - GlobalDefine.DialogeLineSpace;
                    }
                    break;
                default:
                    height += tempdata.height + GlobalDefine.DecideLineSpace;
                    break;
            }
        }
        return height;
    }
    /// <summary>
    /// 读取当前游戏的时间
    /// </summary>
    /// <returns></returns>
    public static DateTime LoadTime()
    {
        // If LogionTime.txt is missing, readFromTxt returns null and DateTime.Parse throws. The
        // stored text must also be parseable by DateTime.Parse under the current culture.
        string url = GetChapterPath("LogionTime.txt");
        string jsonText = readFromTxt(url);
        return DateTime.Parse(jsonText);
    }
    /// <summary>
    /// 存储当前游戏的时间
    /// </summary>
    /// <param name="time"></param>
    public static void SaveTime(string time)
    {
        string path = GetChapterPath("LogionTime.txt");
        writerToTxt(path, time);
    }
    /// <summary>
    /// 存储当前游戏的数据
    /// </summary>
    /// <param name="obj"></param>
    public static void SaveGame(object obj)
    {
        // The path goes through GetChapterPath, so during a memory restart this writes into the
        // selected ProgressData folder instead of the chapter folder.
        string path = GetChapterPath("SaveInfo.txt");
        writerToTxt(path, JsonWriter.Serialize(obj));
    }
    /// <summary>
    /// 读取游戏数据
    /// </summary>
    /// <returns></returns>
    public static GameProgressMgr ReadGame()
    {
        string url = GetChapterPath("SaveInfo.txt");
        string jsonText = readFromTxt(url);
        if (jsonText != null)
        {
            // A null return means no SaveInfo.txt exists at the current path.
            return (GameProgressMgr)JsonReader.Deserialize(jsonText, typeof(GameProgressMgr));
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 重置游戏
    /// </summary>
    public static void ResetGame()
    {
        FileInfo file_data = new FileInfo(GetChapterPath("SaveInfo.txt"));
        FileInfo file_height = new FileInfo(GetChapterPath("LineHeights.txt"));
        // A missing SaveInfo.txt ends the reset early and leaves LineHeights.txt, the bookmark and
        // the dialogue list untouched.
        if (!file_data.Exists)
        {
            return;
        }
        file_data.Delete();
        if (file_height.Exists)
        {
            file_height.Delete();
        }
        //书签也一起重置了
        ResetBookMark();
        //清空对话框列表
        TSingleton<GameCoreViewManager>.Instance.ListDialogBox.Clear();
    }
    /// <summary>
    /// 读取所有预制件的高度
    /// </summary>
    /// <returns></returns>
    public static List<int> LoadLineDatas()
    {
        string path = GetChapterPath("LineHeights.txt");
        string jsonText = readFromTxt(path);
        if (jsonText != null)
        {
            return (List<int>)JsonReader.Deserialize(jsonText, typeof(List<int>));
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 存储所有预制件的高度
    /// </summary>
    /// <param name="dbList"></param>
    public static void SaveLineDatas(List<DialogueBox> dbList)
    {
        string path = GetChapterPath("LineHeights.txt");
        // The file holds two ints per box, height then spacingx, so entry 2k is box k's height and
        // entry 2k+1 its spacingx. A 3-box list writes 6 numbers, and LoadLineDatas returns this
        // flat list as it is.
        List<int> height = new List<int>();
        for (int i = 0; i < dbList.Count; i++)
        {
            height.Add(dbList[i].height);
            height.Add(dbList[i].spacingx);
        }
        string writer = JsonWriter.Serialize(height);
        writerToTxt(path, writer);
    }
    /// <summary>
    /// 读取书签中保存的预制件的高度
    /// </summary>
    /// <returns></returns>
    public static List<int> LoadBookMarkLine()
    {
        string path = GetChapterPath("BookMarkHeights.txt");
        string jsonText = readFromTxt(path);
        if (jsonText != null)
        {
            return (List<int>)JsonReader.Deserialize(jsonText, typeof(List<int>));
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 存储书签中保存的预制件的高度
    /// </summary>
    /// <param name="dbList"></param>
    public static void SaveBookMarkLineDatas(List<DialogueBox> dbList)
    {
        string path = GetChapterPath("BookMarkHeights.txt");
        // Unlike SaveLineDatas, only heights are stored here, one int per box, so the two files
        // have different layouts.
        List<int> height = new List<int>();
        for (int i = 0; i < dbList.Count; i++)
        {
            height.Add(dbList[i].height);
        }
        string writer = JsonWriter.Serialize(height);
        writerToTxt(path, writer);
    }
    public static string ReadWebURL()
    {
        // The loaded object is cast to TextAsset, and its whole text is returned.
        string path_url = "WebURL";
        UnityEngine.Object historyObj = cybeZo.FS.Load(path_url);
        return ((TextAsset)historyObj).text;
    }
    /// <summary>
    /// 保存书签
    /// </summary>
    /// <param name="obj"></param>
    public static void SaveBookMark(object obj)
    {
        string path = GetChapterPath("BookMarkPath.txt");
        writerToTxt(path, JsonWriter.Serialize(obj));
    }
    /// <summary>
    /// 读取书签
    /// </summary>
    /// <returns></returns>
    public static BookMarkProgressMgr ReadBookMark()
    {
        string url = GetChapterPath("BookMarkPath.txt");
        string jsonText = readFromTxt(url);
        if (jsonText != null)
        {
            return (BookMarkProgressMgr)JsonReader.Deserialize(jsonText, typeof(BookMarkProgressMgr));
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 重置书签
    /// </summary>
    public static void ResetBookMark()
    {

        // A missing bookmark file is simply ignored.
        FileInfo file = new FileInfo(GetChapterPath("BookMarkPath.txt"));
        if (!file.Exists)
        {
            return;
        }
        file.Delete();
    }
    /// <summary>
    /// 存储系统数据
    /// </summary>
    /// <param name="obj"></param>
    public static void SaveSystemConfig(object obj)
    {
        // With bchapter false, both the chapter folder and the memory-restart folder are skipped.
        // System settings therefore always sit at ConfigData/SystemConfig.txt, whatever memory is
        // loaded.
        string path = GetChapterPath("SystemConfig.txt", false);
        writerToTxt(path, JsonWriter.Serialize(obj));
    }
    /// <summary>
    /// 读取系统数据
    /// </summary>
    /// <returns></returns>
    public static SystemConfigMgr ReadSystemConfig()
    {
        // This path is built by hand, but it equals GetChapterPath("SystemConfig.txt", false), so
        // it reads what SaveSystemConfig wrote.
        string url = GetBeginPah() + "/ConfigData/SystemConfig.txt";
        string jsonText = readFromTxt(url);
        if (jsonText != null)
        {
            return (SystemConfigMgr)JsonReader.Deserialize(jsonText, typeof(SystemConfigMgr));
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 删除系统数据
    /// </summary>
    public static void ResetSystemConfig()
    {
        FileInfo file = new FileInfo(GetChapterPath("SystemConfig.txt", false));
        if (!file.Exists)
        {
            return;
        }
        file.Delete();
    }

    /// <summary>
    /// 存储存档数据
    /// </summary>
    /// <param name="obj"></param>
    public static void SaveMemoryConfig(object obj)
    {
        string path = GetChapterPath("MemoryPath.txt", false);
        writerToTxt(path, JsonWriter.Serialize(obj));
    }
    /// <summary>
    /// 读取存档数据
    /// </summary>
    /// <returns></returns>
    public static MemoryMgr ReadMemroyConfig()
    {
        string url = GetChapterPath("MemoryPath.txt", false);
        string jsonText = readFromTxt(url);
        // An empty file is treated like a missing one and gives null.
        if (jsonText != null && jsonText != string.Empty)
        {
            return (MemoryMgr)JsonReader.Deserialize(jsonText, typeof(MemoryMgr));
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 当前配置剧情存档永久保存
    /// </summary>
    /// <param name="name"></param>
    public static void AddCurrentMemeroy(string name)
    {
        // Makes ProgressData/name, and ProgressData itself if needed, as the snapshot folder.
        string curpath = Application.persistentDataPath + "/ProgressData";
        DirectoryInfo dirinfo = new DirectoryInfo(curpath);
        if (!dirinfo.Exists)
        {
            dirinfo.Create();
        }
        curpath = curpath + "/" + name;
        dirinfo = new DirectoryInfo(curpath);
        if (!dirinfo.Exists)
        {
            dirinfo.Create();
        }

        // The source is the chapter folder from the bool overload, which ignores the
        // memory-restart redirect.
        DirectoryInfo dirtarget = new DirectoryInfo(GetChapterPath(true));
        if (!dirtarget.Exists)
        {
            throw new Exception("DirectoryInfo target cannot find");
        }
        FileInfo[] files = dirtarget.GetFiles();
        string destination = string.Empty;
        for (int i = 0; i < files.Length; i++)
        {
            destination = string.Empty;
            // A name that contains ".meta" anywhere is skipped, not only one that ends with that
            // extension.
            int index = files[i].Name.IndexOf(".meta");
            if (index != -1)
            {
                continue;
            }
            destination = curpath + '/' + files[i].Name;
            // CopyTo without overwrite throws IOException when the target file already exists.
            // Reusing a snapshot name therefore stops at the first clashing file, after the
            // earlier files were already copied.
            files[i].CopyTo(destination);
        }
    }
    /// <summary>
    /// 将该文件夹下的所有数据全部进行一次赋值
    /// </summary>
    public static void CopyMemeroy()
    {
        string curpath = Application.persistentDataPath + "/ProgressData";
        // The source snapshot folder is whatever name GetFileName() returns, called with no
        // argument.
        curpath = curpath + "/" + TSingleton<MemoryConfigManager>.Instance.GetFileName();
        DirectoryInfo dirinfo = new DirectoryInfo(curpath);
        if (!dirinfo.Exists)
        {
            throw new Exception("DirectoryInfo target cannot find");
        }
        string desPath = string.Empty;
        // The target is the chapter folder from the bool overload, whatever the memory-restart
        // setting.
        string destination = GetChapterPath(true);
        FileInfo[] files = dirinfo.GetFiles();
        for (int i = 0; i < files.Length; i++)
        {
            desPath = string.Empty;
            int index = files[i].Name.IndexOf(".meta");
            if (index != -1)
            {
                continue;
            }
            desPath = destination + '/' + files[i].Name;
            // Overwrite is on, so snapshot files replace the chapter files of the same name.
            // Chapter files that are absent from the snapshot are left in place.
            files[i].CopyTo(desPath, true);
        }
    }
    /// <summary>
    /// 去掉该文件夹下所有的内容，以及该文件夹。用与删除整个文件.
    /// </summary>
    /// <param name="filename"></param>
    public static void RemoveCurrentMemeroy(string filename)
    {
        string curpath = Application.persistentDataPath + "/ProgressData/";
        curpath += filename;
        DirectoryInfo dirinfo = new DirectoryInfo(curpath);
        if (!dirinfo.Exists)
        {
            return;
        }
        // Files are deleted first because DirectoryInfo.Delete() without recursion only removes an
        // empty folder.
        FileInfo[] files = dirinfo.GetFiles();
        string destination = string.Empty;
        for (int i = 0; i < files.Length; i++)
        {
            files[i].Delete();
        }
        //文件夹中应该是没有文件夹的;否则的话 无法清除所有的文件夹；例如，剧情文件;
        dirinfo.Delete();
    }
    /// <summary>
    /// 获取当前章节文件存档路径
    /// </summary>
    /// <returns></returns>
    private static string GetChapterPath(string playdatapath, bool bchapter = true)
    {
        string path = string.Empty;
        // The redirect applies only when bchapter is true. With false, the else branch runs even
        // during a memory restart.
        if (TSingleton<MemoryConfigManager>.Instance.MemoryRestart && bchapter)//如果启用存档 则取存档文件进行赋值。
        {
            MemoryData data = TSingleton<MemoryConfigManager>.Instance.Memorydata;
            // If Memorydata is null, the path stays an empty string.
            if (data != null)
            {
                path = GetBeginPah() + "/ProgressData/" + TSingleton<MemoryConfigManager>.Instance.GetFileName(data) + '/' + playdatapath;
            }
        }
        else
        {
            // Example: chapter one with no restart gives persistentDataPath +
            // "/ConfigData/Chapter_1/SaveInfo.txt".
            path = GetChapterPath(bchapter) + "/" + playdatapath;
        }
        return path;
    }

    /// <summary>
    /// 获取当前章节文件配置路径
    /// </summary>
    /// <returns></returns>
    private static string GetChapterPath(bool bchapter = true)
    {
        string path = string.Empty;
        // Any chapter other than one or two throws, since only the Chapter_1 and Chapter_2 folders
        // are mapped.
        if (bchapter)
        {
            SystemConfigManager.ConfigChapter chapter = TSingleton<SystemConfigManager>.Instance.GetChapter();
            if (chapter == SystemConfigManager.ConfigChapter.Chapter_One)
            {
                path += "/Chapter_1";
            }
            else if (chapter == SystemConfigManager.ConfigChapter.Chapter_Two)
            {
                path += "/Chapter_2";
            }
            else
            {
                throw new Exception("GetChapterPath cannot find");
            }
        }
        // With bchapter false, the result is persistentDataPath + "/ConfigData" with no chapter
        // folder.
        return GetBeginPah() + "/ConfigData" + path;
    }
    private static string GetBeginPah()
    {
        return Application.persistentDataPath;
    }
}
