/*
 * Plain data containers in which each manager class holds a single list: saved dialogue progress,
 * bookmarks, named config entries and memory entries. DialogueMgr replays GameProgresses in list
 * order, and SystemConfigManager keeps a SystemConfigMgr and looks its entries up by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.Data.Cache;
using Assets.Scripts.Tools;

public class GameProgressMgr
{
    public List<Progress> GameProgresses = new List<Progress>();
}

public class Progress
{
    /// <summary>
    /// 1-based dialogue id passed to DialogueMgr.GetDecide.
    /// </summary>
    public int DecideId;
    /// <summary>
    /// Copied into the button box's m_ButtonSelect when the progress is replayed.
    /// </summary>
    public int SelectButton;
}

public class BookMarkProgressMgr
{
    public List<BookMarFlag> BookMarkProgress = new List<BookMarFlag>();
}

public class BookMarFlag
{
    public int DialogboxOrder;
    public string strTime;
}

public class SystemConfigMgr
{
    public List<SystemConfigData> ListSystemConfig = new List<SystemConfigData>();
}

public class SystemConfigData
{
    public string name;
    public int state;
}

//回忆数据
public class MemoryMgr
{
    public List<MemoryData> ListMemoryConfig = new List<MemoryData>();
}

public class MemoryData
{
    public string time;
    public string name;
    public string filename;
    public int chapter;
    public float height;
}
