/*
 * One row of the save list, bound to a MemoryData by SetItemInfo. Clicking the row asks
 * SaveLoadPanel to show its action buttons. From there the row deletes its memory, overwrites it
 * in place with a memory made from the latest text, or loads it and restarts the game from it.
 * Delete and overwrite refresh SaveLoadPanel afterward.
 */
using System;
using UnityEngine;
using Assets.Scripts_Chapter_One.Data.Info.Info;

internal class MemoryItem : Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScrollBase 
{
    private GameObject m_objDelete;
    private GameObject m_objfugai;
    private GameObject m_objduqu;
    private GameObject m_objShow;
    private UISprite m_bgSprite;
    private UILabel m_NameText;
    private UILabel m_TimeText;
    /// <summary>
    /// 章渐
    /// </summary>
    private UILabel m_TiltText;
    /// <summary>
    /// Set by SetItemInfo; the click handlers act on it.
    /// </summary>
    public MemoryData m_Data { get; set; }

    private void Awake()
    {
        m_TimeText = GetObj("Label", transform).GetComponent<UILabel>();
        m_NameText = GetObj("Text", transform).GetComponent<UILabel>();
        m_TiltText= GetObj("Title", transform).GetComponent<UILabel>();
        //obj
        m_objDelete = GetObj("objclick/delete", transform);
        m_objfugai = GetObj("objclick/fugai", transform);
        m_objduqu = GetObj("objclick/duqu", transform);

        m_objShow = GetObj("objclick", transform);
        m_bgSprite = GetObj("btnSprite", transform).GetComponent<UISprite>();
        UIEventListener.Get(m_objDelete).onClick = OnClick_Del;
        UIEventListener.Get(m_objfugai).onClick = OnClick_FuGai;
        UIEventListener.Get(m_objduqu).onClick = OnClick_Duqu;
        UIEventListener.Get(m_bgSprite.gameObject).onClick = OnClick_Show;

        // The action buttons start hidden, with the row click active.
        ClickShow(false);
    }

    private void OnClick_Del(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipClose();
        MemoryConfigManager.Instance.RemoveMemroy(m_Data);
        SaveLoadPanel.Instance.UpdateRecord();
        gameObject.SetActive(false);
       
    }

    private void OnClick_Show(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();
       SaveLoadPanel.Instance.BtnShow(this,m_Data);        
    }

    private void OnClick_FuGai(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();       
        // The position is taken before removal. FindIndex gives -1 if the data is missing, so the
        // insert below then uses 0.
        int index = MemoryConfigManager.Instance.MemoryManage.ListMemoryConfig.FindIndex(d => m_Data == d);
        MemoryConfigManager.Instance.RemoveMemroy(m_Data);
        string textStr = MemoryConfigManager.Instance.GetLastWordText();
        MemoryData mData = MemoryConfigManager.Instance.AddCurMemory(textStr);
        // Rebinds this row to the new memory, which also sets m_Data to it, and stores the
        // returned row height on that memory.
        mData.height=SetItemInfo(mData);
        m_Data.height = mData.height; 
        MemoryConfigManager.Instance.AddMemoryToList(mData,index + 1);

        SaveLoadPanel.Instance.UpdateRecord();
       
    }

    private void OnClick_Duqu(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();
        // Order: reset first, then flag the memory restart, load the named data, copy it, and
        // restart from it.
        GameTool.ResetGame();
        MemoryConfigManager.Instance.MemoryRestart = true;
        MemoryConfigManager.Instance.Memorydata = MemoryConfigManager.Instance.GetMemoryData(m_Data.name);
        GameTool.CopyMemeroy();
        GameMgr.GetInstance().GameRestartByMemory();
    }

    private void ClickEventListener(bool badd)
    {
        if (badd)
        {
            UIEventListener.Get(m_bgSprite.gameObject).onClick = OnClick_Show;
        }
        else
        {
            UIEventListener.Get(m_bgSprite.gameObject).onClick = null;
        }
    }

    void SetChapterName(int chapter)
    {
        // Any other chapter value leaves the title as it was.
        if (chapter==(int)SystemConfigManager.ConfigChapter.Chapter_One)
        {
          m_TiltText.text="第一章：纷争之始";
        }
        else if(chapter==(int)SystemConfigManager.ConfigChapter.Chapter_Two)
        {
            m_TiltText.text="第二章：逝者之灰";
        }
    }
    public float SetItemInfo(MemoryData d)
    {
        // Null data leaves the row untouched and reports a height of 0.
        if (d == null)
        {
            return 0.0f;
        }
        m_NameText.gameObject.SetActive(true);       
        m_NameText.text = d.name;
        m_Data = d;
        SetChapterName(d.chapter);
        bool bAdd = SaveLoadPanel.Instance.IsShowClick(this, d);
        ClickShow(bAdd);        
        m_TimeText.text = d.time;
        // Keeps the first three '.'-separated parts, so "a.b.c.d" shows as "a.b.c"; with fewer
        // parts the whole string shows.
        string[] strs = d.time.Split('.');
        if (strs.Length >= 3)
        {
          m_TimeText.text = strs[0] + "." + strs[1] + "." + strs[2];
        }

        // Row height: the name label's height plus the absolute gap between the background
        // sprite's top and bottom anchor offsets.
        return m_NameText.height + Math.Abs(m_bgSprite.topAnchor.absolute - m_bgSprite.bottomAnchor.absolute);
    }

    public void ClickShow(bool b)
    {
        // While the action buttons are visible, the row click is removed, so clicking the row does
        // nothing until they are hidden.
        m_objShow.SetActive(b);
        ClickEventListener(!b);
    }
}
