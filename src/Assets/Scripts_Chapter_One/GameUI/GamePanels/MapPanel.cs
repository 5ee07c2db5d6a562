/*
 * Route map shown between dialogues. Awake finds fifteen points, RouteTargetPos1 to
 * RouteTargetPos15, and adds one line sprite per point under the map background. ShowPanel marks
 * one leg, with the previous point as start and the next as destination, and stretches the
 * matching line between them. The back button records progress on the current dialogue and moves
 * to the next id that ShowPanel stored.
 */
using System.Collections.Generic;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.GameUI.GameSpecialEffectPanel;
using UnityEngine;

public class MapPanel : BasePanel 
{
    public static MapPanel Instance { get; set; }
    public GameObject RouteLinePrefab;
    GameObject obj_bg;
    GameObject LineRoot;
    UILabel BtnName;
    /// <summary>
    /// Scroll view position saved in Awake; each ShowPanel scrolls back to it.
    /// </summary>
    Vector3 LocalPos { get; set; }

    /// <summary>
    /// Number of route points and of line sprites; ShowPanel clamps to the same 15.
    /// </summary>
    private int linemax = 15;
    public int NextDialogId { get; set; }
    public int CurrentDialogId { get; set; }

    /// <summary>
    /// One route point with its Starting and destination marker children. Each Only method
    /// activates the point and one marker.
    /// </summary>
    private class RoutItem
    {
        public GameObject obj;
        public GameObject startPos;
        public GameObject endPos;
        public void Show(bool b)
        {
            obj.SetActive(b);
        }

        public void OnlyShowEndPos()
        {
            obj.SetActive(true);
            startPos.SetActive(false);
            endPos.SetActive(true);
        }

        public void OnlyShowStartPos()
        {
            obj.SetActive(true);
            startPos.SetActive(true);
            endPos.SetActive(false);
        }

    }
    /// <summary>
    /// Parallel lists: line i joins point i to point i+1.
    /// </summary>
    private List<RoutItem> m_lisPos = new List<RoutItem>();
    private List<GameObject>m_lisLine = new List<GameObject>();

    protected override void Awake()
    {
        Instance = this;
        this.SetPanel(this.gameObject);
        LineRoot = this.GetObj("ScrollView/Root/Map/MapBG");
        BtnName = this.GetObj("Button_back/Label").GetComponent<UILabel>();
        obj_bg = GetObj("ScrollView");
        LocalPos = obj_bg.transform.localPosition;
       
        UIEventListener.Get(this.GetObj("Button_back")).onClick = OnClick;
        
        InitUI();
        // Hidden after setup, so the panel stays off until ShowPanel.
        this.HidePanel();
    }

    void OnClick(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();
        GameMgr.GetInstance().AddProgress(CurrentDialogId, AddProgressType.Type_Auto, true);
        GameMgr.GetInstance().UpdateInfo(NextDialogId);
        this.HidePanel();
    }

    void InitUI()
    {
        string path = "ScrollView/Root/Map/MapBG/RouteTargetPos";
        GameObject obj = null;
        RoutItem item = null;
        RoutTargetItem targetItem = null;
        for (int i = 0; i < linemax; ++i)
        {
            obj = GetObj(path + (i + 1).ToString());
            item = new RoutItem();
            item.obj = obj;
            item.startPos = obj.transform.Find("Starting").gameObject;
            item.endPos = obj.transform.Find("destination").gameObject;
            item.startPos.gameObject.SetActive(false);
            item.endPos.gameObject.SetActive(false);
            this.m_lisPos.Add(item);

            obj = NGUITools.AddChild(LineRoot, RouteLinePrefab);
            obj.SetActive(false);
            this.m_lisLine.Add(obj);
        }

    }

    void UpdateShow(int index)
    {
       // index is the destination point, 1 to 14 from ShowPanel. Point index-1 is the start, so
       // values below 1 throw.
       if(index<1)
            throw new System.Exception("config map is wrong");

        for (int i = 0; i < m_lisPos.Count; ++i)
        {
            if (i == index)
            {
                m_lisPos[i].OnlyShowEndPos();
            }
            else if (i == index - 1)
            {
                m_lisPos[i].OnlyShowStartPos();
            }
            else
            {
                m_lisPos[i].Show(false);
            }
        }

        for (int i = 0; i < m_lisLine.Count; ++i)
        {
            m_lisLine[i].gameObject.SetActive(false);
        }

          int curIndex = index - 1;
            Vector3 curWorkPos = this.m_lisPos[curIndex].obj.transform.localPosition; Vector3 nextWorkPos = this.m_lisPos[index].obj.transform.localPosition;
            float dist = Vector3.Distance(nextWorkPos, curWorkPos);
            m_lisLine[curIndex].GetComponent<UISprite>().width = (int)dist;
            m_lisLine[curIndex].transform.rotation = Quaternion.FromToRotation(Vector3.left, (curWorkPos - nextWorkPos).normalized);
            m_lisLine[curIndex].transform.localPosition = curWorkPos;
            m_lisLine[curIndex].gameObject.SetActive(true);        
    }

    void UpdateLineShow(int index)
    {
        for (int i = index; i < m_lisLine.Count; ++i)
        {
            m_lisLine[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < index; i++)
        {
            Vector3 curWorkPos = this.m_lisPos[i].obj.transform.localPosition; ;
            Vector3 nextWorkPos = Vector3.zero;
            if (i + 1 < this.m_lisPos.Count)
            {
                nextWorkPos = this.m_lisPos[i + 1].obj.transform.localPosition;
                float dist = Vector3.Distance(nextWorkPos, curWorkPos);
                m_lisLine[i].GetComponent<UISprite>().width = (int)dist;
                m_lisLine[i].transform.rotation = Quaternion.FromToRotation(Vector3.left, (curWorkPos - nextWorkPos).normalized);
                m_lisLine[i].transform.localPosition = curWorkPos;
                m_lisLine[i].gameObject.SetActive(true);
            }
        }
        ShowTargetPos(index);
    }

    void ShowTargetPos(int index)
    {
        // Point 0 shows its destination marker and point index its Starting marker; all others are
        // hidden.
        for (int i = 0; i < m_lisPos.Count; ++i)
        {
            if (i == 0)
            {
                m_lisPos[i].OnlyShowEndPos();
            }
            else if (i == index)
            {
                m_lisPos[i].OnlyShowStartPos();
            }
            else
            {
                m_lisPos[i].Show(false);
            }
        }
    }



    

    public void ShowPanel(string name,int nextid, int currentid, int posindex) 
    {
        obj_bg.transform.localPosition = LocalPos;
        this.NextDialogId = nextid;
        this.CurrentDialogId = currentid;
        BtnName.text =name;
        transform.localPosition = Vector3.zero;
        base.ShowPanel();
        // Clamps to 2..15 so UpdateShow gets 1..14 and both points exist. For example, 1 becomes
        // the leg from point 0 to 1, and 20 becomes the leg from 13 to 14.
        posindex = posindex < 2 ? 2 : posindex > 15 ? 15 : posindex;      
        UpdateShow(posindex - 1); 
    }
}
