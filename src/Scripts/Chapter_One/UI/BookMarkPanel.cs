/*
 * Shows the bookmarked dialogue boxes as a scrolling list that reuses a small number of item
 * objects instead of creating one per bookmark. Bookmarks live in m_DialogBoxList, which
 * InitDataInfo loads from the chapter manager's stored marks; AddBookMark, DelBookMark and
 * IsBookMarkFlag change the list, and the first two also update the chapter manager's records.
 * InitUI builds one pool per display type and then sets IsInit. From then on, Update places entry
 * 0 and afterwards rebalances both ends of the placed objects each frame. The panel is parked off
 * screen until ShowPanel moves it to the origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts_Chapter_One.GameUI.GameCorePanel;
using Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll;
using UnityEngine;
using cybeZo;

/// <summary>
/// 书签
/// </summary>
internal class BookMarkPanel : DynamicScrollBase
{
    public static BookMarkPanel Instance { get; set; }
    /// <summary>
    /// Prefabs for dt_icon and dt_item entries, returned by GetPrefabByType.
    /// </summary>
    public GameObject DynamicIcon;
    public GameObject DynamicItem;
    private UIPanel m_Panel;
    private Animation Anima;
    private UILabel m_Labelbg;
    private UILabel m_LabelNum;
    private GameObject m_GridRoot;

    /// <summary>
    /// Bookmarked dialogue boxes in display order; m_firstItemIndex, m_lastItemIndex and the placed
    /// objects' names are indices into this list.
    /// </summary>
    private readonly List<DialogueBox> m_DialogBoxList = new List<DialogueBox>();
    /// <summary>
    /// Per-type queues of inactive reusable objects; InitUI adds only dt_icon and dt_item keys, and
    /// a lookup for any other type throws KeyNotFoundException.
    /// </summary>
    Dictionary<DynamicUIType, Queue<DynamicScrollBase>> m_UIDicBase = new Dictionary<DynamicUIType, Queue<DynamicScrollBase>>();
    /// <summary>
    /// Objects placed in the grid, in the same order as the entries from m_firstItemIndex to
    /// m_lastItemIndex.
    /// </summary>
    List<DynamicScrollBase> m_UIList = new List<DynamicScrollBase>();
    /// <summary>
    /// Bookmark cap, used by IsMarkBookMax and shown after the slash in the count label.
    /// </summary>
    int Maxitem = 20;
    /// <summary>
    /// Number of off-screen objects that UpdateLeft and UpdateRight keep as a buffer at each end of
    /// m_UIList.
    /// </summary>
    private int m_maxprefabnum = 7;
    /// <summary>
    /// -1 means nothing is placed yet, so UpdateItem calls InitFirstItem instead of rebalancing.
    /// </summary>
    int m_firstItemIndex = -1;
    int m_lastItemIndex = -1;
    public bool IsInit { get; set; }
    private Vector3 GridLocalPos { get; set; }
    /// <summary>
    /// Makes DelBookMark ignore a nested call while a removal is in progress.
    /// </summary>
    private bool bDelete { get; set; }
    void Awake()
    {
        Instance = this;
        Anima = gameObject.GetComponent<Animation>();

        m_GridRoot = GetObj("anima/bg/sview/Grid", transform);
        m_Labelbg = GetObj("anima/bg/Label", transform).GetComponent<UILabel>();
        m_LabelNum = GetObj("anima/bg/numlabel", transform).GetComponent<UILabel>();
        m_Panel = GetObj("anima/bg/sview", transform).GetComponent<UIPanel>();
        UIEventListener.Get(this.GetObj("anima/btnback", transform)).onClick = this.OnClick_Back;

        // Parks the panel off screen but keeps it active, so Update keeps running; ShowPanel moves
        // it back to the origin.
        gameObject.transform.localPosition = new Vector3(-1688, -1444, 0);
        gameObject.SetActive(true);
        GridLocalPos = m_GridRoot.transform.localPosition;

        IsInit = false;
        bDelete = false;
    }

    void Update()
    {
        UpdateItem();
    }

    void OnClick_Back(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipClose();
        HidePanel();
    }

    IEnumerator ShowPanelAnim()
    {
        if (Anima != null && Anima["popupAnimation"] != null)
        {
            Anima.Play("popupAnimation");
        }
        yield return null;
    }
    IEnumerator HidePanelAnim()
    {
        if (Anima != null && Anima["popupbackAnimation"] != null)
        {
            Anima.Play("popupbackAnimation");
        }
        yield return new WaitForSeconds(Anima["popupbackAnimation"].length);
    }
    void UpdateDefaultLabel()
    {
        // The placeholder label shows only while there are no bookmarks, and the count reads
        // "3/20" for three bookmarks.
        bool visible = m_DialogBoxList.Count > 0;
        if(m_Labelbg != null)
        {
            m_Labelbg.gameObject.SetActive(!visible);
        }
        if (m_LabelNum != null)
        {
            m_LabelNum.text = "" + m_DialogBoxList.Count;
            m_LabelNum.text += "/";
            m_LabelNum.text += Maxitem;
        }
    }
    void SetView(DialogueBox dialog = null)
    {
		// Moves the scroll panel so the bottom of the content is in view: with a total height of
		// 900 and a view of 600, containerposY is 320, the panel goes to y 320 and clipOffset to
		// -320, so the clip area stays over the moved content.
		float totalHeight = GameTool.getItemHeight(m_DialogBoxList, m_DialogBoxList.Count);
		float viewheight = m_Panel.GetViewSize().y;
		float containerposY = (totalHeight - viewheight) + 20;

        if (dialog == null)
        {            
			if(totalHeight>viewheight)
			{
				m_Panel.gameObject.transform.localPosition = new Vector3(0, containerposY, 0);
				m_Panel.clipOffset = new Vector2(0, -containerposY);
			}
        }
        else
        {
			// A dialog shifts everything back by its height: with height 100, the same numbers
			// need a total above 700 and give y 220 and clipOffset -220.
			if(totalHeight>viewheight+dialog.height)
			{
				m_Panel.gameObject.transform.localPosition = new Vector3(0, containerposY-dialog.height, 0);
				m_Panel.clipOffset = new Vector2(0, dialog.height-containerposY);
			}
        }
    }

    public void AddBookMark(DialogueBox dialog)
    {
        m_DialogBoxList.Add(dialog);
        // The entry is appended at the end, so UpdateRight places it on a later frame once it
        // falls within the buffer; the chapter manager records its order number.
        TSingleton<Assets.Scripts_Chapter_One.Data.Info.Info.ChapterMgr>.Instance.AddMarkBookProgress(dialog.m_Order);
    }

    public void DelBookMark(DialogueBox dialog)
    {
        // bDelete turns away nested calls, and clearing IsInit keeps UpdateItem from touching the
        // list until the removal ends.
        if (bDelete)
        {
            return;
        }
        bDelete = true;

        Debug.Log("DelBookMark: " + dialog.m_Order);
        IsInit = false;
        TSingleton<Assets.Scripts_Chapter_One.Data.Info.Info.ChapterMgr>.Instance.RemoveMarkBookProgress(dialog.m_Order);
        // The data index is read before removal; afterwards that index holds the entry that
        // followed the deleted one.
        int index = m_DialogBoxList.FindIndex(data => { return data == dialog; });
        m_DialogBoxList.Remove(dialog);   

        // The list is now one shorter, so the last placed index moves down by one.
        m_lastItemIndex = m_lastItemIndex - 1;
        int Uiindex = m_UIList.FindIndex(data => { return data.DyDialoguBox == dialog; });

        Debug.Log("-------------Uiindex " + Uiindex);
        // A bookmark with no placed object needs no layout change, so the flags are restored and
        // the method returns.
        if (Uiindex >= m_UIList.Count || Uiindex < 0)
        {
            bDelete = false;
            IsInit = true;
            return;
        }
        DynamicScrollBase item = m_UIList[Uiindex];
        m_UIList.Remove(item);
        // The freed object goes back to its type's queue for AddItem to reuse.
        AddToPool(item.dtype, item);

        item.gameObject.SetActive(false);
        int indexdata = index;
        // Each later object moves up into the gap and takes the same getItemHeight offset and name
        // that AddItem would give its new data index: deleting entry 3, shown in slot 1, makes the
        // object now in slot 1 (old entry 4) move to index 3's offset and take the name "3".
        for (int i = Uiindex; i < m_UIList.Count; i++)
        {
            DynamicScrollBase uibase = m_UIList[i];
            if (uibase)
            {
                Vector3 viewpos = new Vector3(0, -GameTool.getItemHeight(m_DialogBoxList, indexdata), 0);
                uibase.gameObject.name = indexdata.ToString();
                uibase.gameObject.transform.localPosition = viewpos;
                uibase.gameObject.SetActive(true);
                indexdata++;
            }
        }

        bDelete = false;
        IsInit = true;
    }

    public void InitDataInfo(List<DialogueBox> listdata)
    {
        // Only stored marks whose order number matches a dialogue in listdata with non-null
        // content are loaded, in the order the chapter manager returns them.
        List<BookMarFlag> bookMarkList = TSingleton<Assets.Scripts_Chapter_One.Data.Info.Info.ChapterMgr>.Instance.GetBookMarkList();
        for (int i = 0; i < bookMarkList.Count; i++)
        {
            int order = bookMarkList[i].DialogboxOrder;
            DialogueBox db = listdata.Find(data => data.m_Order == order);
            if (db != null)
            {
                if (db.m_DialogueContent != null)
                    m_DialogBoxList.Add(db);
            }
        }
        UpdateDefaultLabel();
        InitUI();
    }
    public bool IsMarkBookMax()
    {
        // True at 20 or more bookmarks.
        return m_DialogBoxList.Count >= Maxitem;
    }
    public bool IsBookMarkFlag(DialogueBox dialog)
    {
        // A reference match in the list answers at once; otherwise a mark stored in the chapter
        // manager for this order number also counts, and the dialog is appended so later calls hit
        // the first check.
        DialogueBox db = m_DialogBoxList.Find(data => { return data == dialog; });
        if (db != null)
        {
            return true;
        }
        BookMarFlag bookmarkflag = TSingleton<Assets.Scripts_Chapter_One.Data.Info.Info.ChapterMgr>.Instance.FindBookMarFlagByIndex(dialog.m_Order);
        if (bookmarkflag != null)
        {
            m_DialogBoxList.Add(dialog);
            return true;
        }
        return false;
    }

    void UpdateLeft()
    {
        // Counts the hidden objects at the front, up to the first visible one, and trims or
        // refills the front to keep m_maxprefabnum of them: with 10 hidden, 3 go back to the pool
        // and m_firstItemIndex rises by 3; with 4 hidden and m_firstItemIndex 2, entries 1 and 0
        // are added and the third pass stops at index 0.
        int num = 0;
        for (int i = 0; i < m_UIList.Count; i++)
        {
            if (!m_UIList[i].IsVisible())
            {
                num++;
            }
            else
            {
                break;
            }
        }
        if (num > m_maxprefabnum)
        {
            for (int i = 0; i < (num - m_maxprefabnum); i++)
            {
                RemoveItem(DirectionType.left);
                m_firstItemIndex++;
            }
        }
        else if (num < m_maxprefabnum)
        {
            for (int i = 0; i < (m_maxprefabnum - num); i++)
            {
                if (m_firstItemIndex > 0)
                {
                    m_firstItemIndex--;
                    AddItem(m_firstItemIndex, DirectionType.left);
                }
            }
        }
    }
    void UpdateRight()
    {
        // Does the same as UpdateLeft from the back of m_UIList, bounded by the last list index:
        // with 5 entries, m_lastItemIndex 2 and 5 hidden at the back, entries 3 and 4 are added.
        int num = 0;
        for (int i = m_UIList.Count; i > 0; i--)
        {
            if (!m_UIList[i - 1].IsVisible())
            {
                num++;
            }
            else
            {
                break;
            }
        }
        if (num > m_maxprefabnum)
        {
            for (int i = 0; i < (num - m_maxprefabnum); i++)
            {
                RemoveItem(DirectionType.right);
                m_lastItemIndex--;
            }
        }
        else if (num < m_maxprefabnum)
        {
            for (int i = 0; i < (m_maxprefabnum - num); i++)
            {
                if (m_lastItemIndex < m_DialogBoxList.Count - 1)
                {
                    m_lastItemIndex++;
                    AddItem(m_lastItemIndex, DirectionType.right);
                }
            }
        }
    }
    private void InitUI()
    {
        // Resets both pools and the placed list, then creates 20 inactive objects of each type
        // under the grid through DynamicUIManager, passing each type's queue; setting IsInit last
        // lets UpdateItem start placing entries.
        m_UIDicBase.Clear();
        m_UIList.Clear();
        Queue<DynamicScrollBase> queueIcon = new Queue<DynamicScrollBase>();
        Queue<DynamicScrollBase> queueItem = new Queue<DynamicScrollBase>();
        m_UIDicBase.Add(DynamicUIType.dt_icon, queueIcon);
        m_UIDicBase.Add(DynamicUIType.dt_item, queueItem);

        DynamicScrollBase uibase = null;
        for (int k = 0; k < 20; ++k)
        {
            uibase = TSingleton<DynamicUIManager>.Instance.GetItemByType(DynamicUIType.dt_icon, m_UIDicBase[DynamicUIType.dt_icon], m_GridRoot, GetPrefabByType(DynamicUIType.dt_icon));
            uibase.gameObject.SetActive(false);
        }

        for (int k = 0; k < 20; ++k)
        {
            uibase = TSingleton<DynamicUIManager>.Instance.GetItemByType(DynamicUIType.dt_item, m_UIDicBase[DynamicUIType.dt_item], m_GridRoot, GetPrefabByType(DynamicUIType.dt_item));
            uibase.gameObject.SetActive(false);
        }
 
        IsInit = true;
    }

    void InitFirstItem()
    {
        // For an empty list nothing is placed, so m_firstItemIndex stays -1 and the next frame
        // tries again.
        if (null == m_DialogBoxList || m_DialogBoxList.Count == 0)
        {
            return;
        }
        // Entry 0 becomes the only placed object, and UpdateLeft and UpdateRight grow the range
        // from it on later frames.
        m_firstItemIndex = m_lastItemIndex = 0;
        AddItem(m_firstItemIndex, DirectionType.right);
    }

    void AddItem(int index, DirectionType direction)
    {
        DialogueBox data = m_DialogBoxList[index];
        // The pool is chosen by the entry's m_DynamicType, and DynamicUIManager.GetItemInPool
        // supplies an object for that queue, given the grid and the matching prefab.
        Queue<DynamicScrollBase> que = m_UIDicBase[data.m_DynamicType];
        if (null == data)
        {
            throw new Exception("AddItem dialog is empty");
        }

        DynamicScrollBase baseitem = TSingleton<DynamicUIManager>.Instance.GetItemInPool(data.m_DynamicType, que, m_GridRoot, GetPrefabByType(data.m_DynamicType));
        if(baseitem == null)
        {
            throw new Exception("GetItemInPool is wrong");
        }
        // Inserting at the front for the left side keeps m_UIList in the same order as the list
        // entries.
        if (direction == DirectionType.left)
        {
            m_UIList.Insert(0, baseitem);
        }
        else
        {
            m_UIList.Add(baseitem);
        }

        TSingleton<DynamicUIManager>.Instance.InitUIInfo(data, baseitem, DynamicScrollBase.UseType.UseType_BookMark);
        baseitem.SetBookMarkTime();

        // The object is named after its data index and placed at a downward offset from
        // getItemHeight for that index.
        Vector3 viewpos = new Vector3(0, -GameTool.getItemHeight(m_DialogBoxList, index), 0);
        baseitem.gameObject.name = index.ToString();
        baseitem.gameObject.transform.localPosition = viewpos;
        baseitem.gameObject.SetActive(true);
    }

    void RemoveItem(DirectionType direction)
    {
        DynamicScrollBase baseitem = null;
        // Takes the first or the last placed object, hides it and returns it to its pool; the
        // caller adjusts the matching index.
        if (direction == DirectionType.left)
        {
            baseitem = m_UIList[0];
            m_UIList.Remove(baseitem);
        }
        else
        {
            baseitem = m_UIList[m_UIList.Count - 1];
            m_UIList.Remove(m_UIList[m_UIList.Count - 1]);
        }

        baseitem.gameObject.SetActive(false);
        AddToPool(baseitem.dtype, baseitem);
    }

    private void AddToPool(DynamicUIType dtype, DynamicScrollBase item)
    {
        Queue<DynamicScrollBase> queue = m_UIDicBase[dtype];
        if (null == queue)
        {
            throw new Exception("DynamicScrollBase queue is wrong");
        }

        queue.Enqueue(item);
    }

    private DynamicScrollBase GetItemInPool(DynamicUIType dtype)
    {
        Queue<DynamicScrollBase> queue = m_UIDicBase[dtype];
        if (null == queue)
        {
            throw new Exception("MarkbookPanle DynamicScrollBase queue is wrong");
        }

        // Reuses a queued object when there is one; otherwise GetItemByType is asked for a new one
        // for this queue, which is then dequeued.
        if (queue.Count > 0)
        {
            return queue.Dequeue();
        }


        GetItemByType(dtype, queue);
        return queue.Dequeue();
    }

    private GameObject GetPrefabByType(DynamicUIType dtype)
    {
        // Types other than dt_icon and dt_item get a null prefab.
        if (dtype == DynamicUIType.dt_icon)
        {
            return this.DynamicIcon;
        }
        else if (dtype == DynamicUIType.dt_item)
        {
            return this.DynamicItem;
        }
        return null;
    }
    private DynamicScrollBase GetItemByType(DynamicUIType dtype, Queue<DynamicScrollBase> queue)
    {
        return TSingleton<DynamicUIManager>.Instance.GetItemByType(dtype, queue, m_GridRoot, GetPrefabByType(dtype));
    }

    public void UpdateItem()
    {
        // Does nothing before InitUI has run or while DelBookMark is working; the first active
        // frame places entry 0, later frames rebalance both ends, and the count label is refreshed
        // every frame.
        if (IsInit)
        {
            if (m_firstItemIndex == -1)
            {
                InitFirstItem();
            }
            else
            {
                UpdateLeft();
                UpdateRight();
            }

            UpdateDefaultLabel();
        }
    }

    public void ShowPanel()
    {
        // Brings the panel back from its parked position and stops any running coroutine, such as
        // a pending HidePanelAnim, before starting the popup animation.
        gameObject.transform.localPosition = Vector3.zero;
        StopAllCoroutines();
        StartCoroutine(ShowPanelAnim());
    }

    public void HidePanel()
    {
        // Only plays the closing animation; the panel keeps its position and stays active.
        StartCoroutine(HidePanelAnim());
    }
}
