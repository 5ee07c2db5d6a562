/*
 * Lists the current chapter's saved memories in an NGUI scroll view, using a fixed pool of
 * m_ItemMax MemoryItem children and one MemoryButton below them. Awake builds the pool and the
 * button. Start lays them out through UpdateRecord, which reloads the chapter's entries from
 * MemoryConfigManager and stacks the items from the top down. RemoveMemory deletes an entry
 * through MemoryConfigManager, hides the pool and scrolls the view. BtnShow and IsShowClick track
 * which item and data are highlighted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using selneRo.JsonFx;
using cybeZo;
using UnityEngine;
using Assets.Scripts_Chapter_One;
using Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll;
using Assets.Scripts_Chapter_One.Data;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.GameUI.GameCorePanel;
using Assets.Scripts_Chapter_One.Flow.InputStartNode;
using Assets.Scripts_Chapter_One.Flow;


class SaveLoadPanel : DynamicScrollBase
{
    /// <summary>
    /// Sets the pool size and the maximum shown in the count label. UpdateRecord indexes the pool
    /// by entry position, so it needs no more entries than this.
    /// </summary>
    private const int m_ItemMax = 10;
    GameObject RootItem;
    UIGrid grid;
    UIPanel m_Panel;
    UILabel m_LabelMax;
    string m_numShow;
    List<MemoryData> m_MemoryList;
    Vector3 LocalPos { get; set; }
    float ButtonHeight { get; set; }
    MemoryButton MemoryBtn { get; set; }
    List<MemoryItem> m_recItemlist = new List<MemoryItem>();       // 用来重复使用的对象队列
    public GameObject ProgressItem;
    public GameObject ProgressButton;
    int m_firstItemIndex = -1;								// 可视区第一个 dataSource 索引
    int m_lastItemIndex = -1;								// 可视区最后一个 dataSource 索引
    int m_maxprefabnum = 10;								// 列表最多的预制件数量
    public bool IsInit { get; set; }
    public static SaveLoadPanel Instance { get; set; }
    public MemoryItem CurrentItem { get; set; }
    public MemoryData CurrentData { get; set; }
    void Awake()
    {
        // Each Awake overwrites Instance, so it points at the last panel awakened.
        Instance = this;
        // These lookups must come before InitUI, which parents the pooled items under RootItem.
        m_Panel = GetObj("anima/bg/sview", transform).GetComponent<UIPanel>();
        RootItem = GetObj("anima/bg/sview/Grid", transform);
        grid = RootItem.GetComponent<UIGrid>();
        m_LabelMax = GetObj("anima/bg/numlabel", transform).GetComponent<UILabel>();
        UIEventListener.Get(GetObj("anima/btnback", transform)).onClick = OnClick_Back;
        InitUI();
        // Read from the prefab's widget, and used by SetView as the button's share of the total
        // height.
        ButtonHeight = ProgressButton.GetComponent<UIWidget>().localSize.y;
        gameObject.SetActive(true);
        CurrentItem = null;
    }
    void Start()
    {
        // Stored so HidePanel can put the panel back after ShowPanel moves it to zero.
        LocalPos = transform.localPosition;
        UpdateRecord();
    }

    void Destroy()
    {
        m_recItemlist.Clear();
    }
    void Update()
    {
    }
    #region Data
    public void UpdateRecord()
    {
        InitData();
        float height = 0;
        // Each item sits right below the previous one at its full height. Entries of 120 and 150
        // go at y 0 and -120, and the button then sits at -270.
        for (int i = 0; i < m_MemoryList.Count; i++)
        {
            MemoryItem item = m_recItemlist[i];
            float fh = item.SetItemInfo(m_MemoryList[i]);
            item.gameObject.transform.localPosition = new Vector3(0, -height, 0);  //把当前创建的 item 位置都位移到 index 位置上。
            item.gameObject.SetActive(true);
            height += fh;
        }
        // Pool items past the entry count are hidden so no old entries stay visible.
        for (int i = m_MemoryList.Count; i < m_ItemMax; i++)
        {
            MemoryItem item = m_recItemlist[i];
            item.gameObject.SetActive(false);
        }
        MemoryBtn.gameObject.transform.localPosition = new Vector3(0, -height, 0);
        m_LabelMax.text = string.Format("{0}/{1}", m_MemoryList.Count, m_ItemMax);
    }
    void AddItem(int index, DirectionType direction)
    {
        MemoryData data = m_MemoryList[index];
        if (data == null)
        {
            return;
        }
        MemoryItem item = GetItemInPool();
        if (item != null)
        {
            if (direction == DirectionType.left)
            {
                m_recItemlist.Insert(0, item);  //把之前安排的对象队列重新排序，让外面的对象处于可视之内。
            }
            else
            {
                m_recItemlist.Add(item);
            }
            data.height = item.SetItemInfo(data);  //根据当前(index)大小初始化一下 item (其实是用来更新宽高的) 把数据源给它
            // The position uses GetHeightByIndex spacing, where each earlier entry counts as
            // height - 30.
            float height = -GetHeightByIndex(m_MemoryList, index);
            Vector3 pos = new Vector3(0, height, 0);
            item.gameObject.name = index.ToString();
            item.gameObject.transform.localPosition = pos;  //把当前创建的 item 位置都位移到 index 位置上。
            item.gameObject.SetActive(true);  //显示
            Debug.Log("AddItem Direction:" + direction.ToString());
            // Only adding at the bottom moves the button, via ShowButtonPos.
            if (direction == DirectionType.right)
            {
                ShowButtonPos(height - data.height);
            }
            StartCoroutine(SetView());
        }

    }
    void ShowButtonPos(float pos)
    {
        Debug.Log("ShowButtonPos: " + pos);
        // The button is raised 90 units above the given position.
        Vector3 posbtn = new Vector3(0, pos + 90f, 0);
        MemoryBtn.gameObject.transform.localPosition = posbtn;
        MemoryBtn.gameObject.SetActive(true);
    }
    float GetHeightByIndex(List<MemoryData> list, int index)
    {
        // index is clamped to 0..Count, and each earlier entry adds height - 30. Heights 120 and
        // 150 at index 2 give 90 + 120 = 210.
        index = index > list.Count ? list.Count : index < 0 ? 0 : index;
        float height = 0;
        for (int i = 0; i < index; i++)
        {
            height += list[i].height - 30;
        }
        return height;
    }
    void RemoveItem(DirectionType direction)
    {
        MemoryItem item = null;
        // left takes the item from the front of the pool list and right from the back. The item is
        // hidden, not destroyed.
        if (direction == DirectionType.left)
        {
            item = m_recItemlist[0];
            m_recItemlist.Remove(item);
        }
        else
        {
            item = m_recItemlist[m_recItemlist.Count - 1];
            m_recItemlist.Remove(m_recItemlist[m_recItemlist.Count - 1]);
        }
        item.gameObject.SetActive(false);
    }
    #endregion
    void HidePanel()
    {
        gameObject.SetActive(false);
        transform.localPosition = LocalPos;
    }
    void OnClick_Back(GameObject go)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipClose();
        HidePanel();
    }
    MemoryItem GetItemInPool()
    {
        return null;
    }
    IEnumerator SetView(MemoryData data = null)
    {
        // Total content height is the button plus the stacked entries. When it is taller than the
        // panel's view, the panel scrolls so the end is visible.
        float totlheight = ButtonHeight + GetHeightByIndex(m_MemoryList, m_MemoryList.Count);
        float clipheight = m_Panel.GetViewSize().y;
        float lastheight = totlheight - clipheight;
        if (data == null)
        {
            if (totlheight > clipheight)
            {
                // Moving the panel up by fy and setting clipOffset to -fy shifts the content while
                // the clip area stays in place. For example, a total of 900 and a view of 600 give
                // lastheight 300 and fy 380.
                float fy = lastheight + 80f;
                m_Panel.transform.localPosition = new Vector3(0, fy, 0);
                m_Panel.clipOffset = new Vector2(0, -fy);
                Debug.Log("SetViewPos: ++++data == null ++++" + fy);
            }
        }
        else
        {
            // After a removal, the scroll changes only when the content is taller than the view
            // plus one button. It then backs off by the removed entry's height.
            if (totlheight > clipheight + ButtonHeight)
            {
                float fy = lastheight - data.height;
                m_Panel.transform.localPosition = new Vector3(0, fy, 0);
                m_Panel.clipOffset = new Vector2(0, -fy);
                Debug.Log("SetViewPos: SetViewPos: ----data == null -----" + fy);
            }
        }
        // The coroutine ends after one frame, and all the work above runs at once inside
        // StartCoroutine.
        yield return 0;
    }
    void InitUI()
    {
        MemoryBtn = null;
        for (int i = 0; i < m_ItemMax; i++)
        {
            // Prefabs without a MemoryItem component are not added to the pool, so the pool can
            // hold fewer than m_ItemMax items.
            MemoryItem item = NGUITools.AddChild(RootItem, ProgressItem).GetComponent<MemoryItem>();
            if (item == null)
            {
                continue;
            }
            item.gameObject.SetActive(false);
            item.name = i.ToString();
            m_recItemlist.Add(item);
        }
        // The button is added last, as a sibling of the pooled items under RootItem.
        MemoryBtn = NGUITools.AddChild(RootItem, ProgressButton).GetComponent<MemoryButton>();
        MemoryBtn.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        MemoryBtn.gameObject.SetActive(true);
    }
    void InitData()
    {
        m_MemoryList = getChapterMemoryList();
        IsInit = true;
    }
    List<MemoryData> getChapterMemoryList()
    {
        List<MemoryData> listdata = TSingleton<MemoryConfigManager>.Instance.MemoryManage.ListMemoryConfig;
        // The chapter enum is compared as an int with MemoryData.chapter.
        int chapter = (int)TSingleton<SystemConfigManager>.Instance.GetChapter();
        // Builds a new list, so the panel's list is not the manager's list, and entries keep the
        // manager's order.
        List<MemoryData> listret = new List<MemoryData>();
        for (int i = 0; i < listdata.Count; i++)
        {
            MemoryData tempdata = listdata[i];
            if (tempdata.chapter == chapter)
            {
                listret.Add(tempdata);
            }
        }
        return listret;
    }
    public void AddMemory(string name)
    {
        TSingleton<MemoryConfigManager>.Instance.AddCurMemory(name);
    }
    public int RemoveMemory(MemoryData data)
    {
        // The index is taken before removal, and it is -1 when data is not in the current list.
        int index = m_MemoryList.FindIndex(d => data == d);  //找到索引值
        TSingleton<MemoryConfigManager>.Instance.RemoveMemroy(data);  //存储文件中删除
        for (int i = 0; i < m_recItemlist.Count; i++)
        {
            //缓启动池隐藏
            MemoryItem item = m_recItemlist[i];
            item.gameObject.SetActive(false);
        }
        // StartCoroutine runs SetView up to its first yield right now. SetView therefore measures
        // m_MemoryList before InitData below refreshes it.
        StartCoroutine(SetView(data));
        MemoryBtn.gameObject.transform.localPosition = new Vector3(0, 0, 0);
        MemoryBtn.gameObject.SetActive(true);
        //缓存池重新创建预制体
        InitData();
        if (m_MemoryList.Count == 0)// 说明已经没有了
        {
            // When the list is empty, both visible indices reset to -1 and nothing is added back.
            m_firstItemIndex = m_lastItemIndex = -1;
            return index;
        }
        // Otherwise the entry before the removed one becomes the visible index: removing index 3
        // gives 2, and removing index 0 gives 0.
        m_firstItemIndex = m_lastItemIndex = index > 0 ? index - 1 : 0;
        AddItem(m_firstItemIndex, DirectionType.right);  //显示最后一个预制Item. 默认右边添加。
        return index;
    }
    public void UpdateProgress(int index)
    {
        // Places each pool item after index at its GetHeightByIndex offset, matching pool position
        // to entry position. The button moves each time, so it ends below the last entry.
        for (int i = index + 1; i < m_MemoryList.Count; i++)
        {
            MemoryItem item = m_recItemlist[i];
            MemoryData data = m_MemoryList[i];
            float height = -GetHeightByIndex(m_MemoryList, i);
            Vector3 pos = new Vector3(0, height, 0);
            item.gameObject.name = i.ToString();
            item.gameObject.transform.localPosition = pos;  //把当前创建的 item 位置都位移到 index 位置上。
            item.gameObject.SetActive(true);  //显示
            ShowButtonPos(height - data.height);
        }
    }
    public void ShowPanel()
    {
        gameObject.SetActive(true);
        // Moves the panel to its parent's origin, and HidePanel later puts it back at LocalPos.
        transform.localPosition = Vector3.zero;
    }
    public void BtnShow(MemoryItem item, MemoryData data)
    {
        // The old highlight is cleared only if that item is still in the pool and still holds
        // CurrentData, since a pooled item can be given other data.
        if (CurrentItem != null)
        {
            MemoryItem tempitem = m_recItemlist.Find(i => i == CurrentItem);
            if (tempitem != null && tempitem.m_Data == CurrentData)
            {
                CurrentItem.ClickShow(false);
            }
        }
        item.ClickShow(true);
        CurrentItem = item;
        CurrentData = data;
    }
    public int GetItemIndexByData(MemoryData data)
    {
        // Returns the position in the pool, not in m_MemoryList, or -1 when no pooled item holds
        // data.
        return m_recItemlist.FindIndex(d => d.m_Data == data);
    }
    public bool IsShowClick(MemoryItem item, MemoryData data)
    {
        // True only when both the item and its data match the current selection.
        if (item == CurrentItem && data == CurrentData)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
