/*
 * Chapter list panel. Each time it is shown, it reads both chapters' states from
 * SystemConfigManager and sets each chapter's background, texture and label to match. Clicking a
 * chapter that is not locked opens MakeSurePanel to confirm the jump and hides this list. The back
 * button plays the close sound and hides.
 */
using Assets.Scripts_Chapter_One.Data.Info.Info;
using UnityEngine;

public class ListPanel : BasePanel
{
    private UILabel Label_ChapterOneDone;
    private UILabel Label_ChapterTwoDone;
    private GameObject obj_btn;

    private GameObject obj_ChapterOneDone;
    private GameObject obj_ChapterOneUnDone;
    private GameObject obj_ChapterTwoDone;
    private GameObject obj_ChapterTwoUnDone;
    private GameObject obj_ChapterOneGrey;
    private GameObject obj_ChapterTwoGrey;
    private GameObject obj_ChapterOneTexture2;
    private GameObject obj_ChapterTwoTexture2;
    private GameObject obj_ChapterOneTexture;
    private GameObject obj_ChapterTwoTexture;
    private Vector3 LocalPos = new Vector3(-5000,-5000,0);

    /// <summary>
    /// Set in Awake; GameOverChoice opens this panel through it.
    /// </summary>
    public static ListPanel Instance { get; set; }

    protected override void Awake()
    {
        Instance = this;
        this.SetPanel(this.gameObject);
        Label_ChapterOneDone = GetObj("Scroll View/Root/Chapter_1/Label/Done").GetComponent<UILabel>();
        Label_ChapterTwoDone = GetObj("Scroll View/Root/Chapter_2/Label/Done").GetComponent<UILabel>();
        obj_btn = GetObj("Button_Back");
        UIEventListener.Get(GetObj("Button_Back/Button")).onClick = OnClick_Back;
        UIEventListener.Get(GetObj("Scroll View/Root/Chapter_1")).onClick = OnClick_Chapter_1;
        UIEventListener.Get(GetObj("Scroll View/Root/Chapter_2")).onClick = OnClick_Chapter_2;

        obj_ChapterOneDone = GetObj("Scroll View/Root/Chapter_1/Background/Done");
        obj_ChapterOneUnDone = GetObj("Scroll View/Root/Chapter_1/Background/Undone");
        obj_ChapterTwoDone = GetObj("Scroll View/Root/Chapter_2/Background/Done");
        obj_ChapterTwoUnDone = GetObj("Scroll View/Root/Chapter_2/Background/Undone");
        obj_ChapterOneGrey = GetObj("Scroll View/Root/Chapter_1/Background/Grey");
        obj_ChapterTwoGrey = GetObj("Scroll View/Root/Chapter_2/Background/Grey");

        obj_ChapterOneTexture = GetObj("Scroll View/Root/Chapter_1/Background/Texture");
        obj_ChapterTwoTexture = GetObj("Scroll View/Root/Chapter_2/Background/Texture");
        obj_ChapterOneTexture2 = GetObj("Scroll View/Root/Chapter_1/Background/Texture_Gray");
        obj_ChapterTwoTexture2= GetObj("Scroll View/Root/Chapter_2/Background/Texture_Gray");
    }
    


    public override void ShowPanel()
    {
        // Moves the panel onto the screen origin before showing it. The chapter states are
        // refreshed on every show, so changes since the last visit appear.
        transform.localPosition = Vector3.zero;
        base.ShowPanel();
        SetDoneLabel();
    }

    void OnClick_Back(GameObject go)
    {
        ResourseManager.Instance.PlayAudioClipClose();
        HidePanel();
    }

    void OnClick_Chapter_1(GameObject go)
    {      
        // A locked chapter ignores the click: no sound plays and no panel changes.
        if (!GetChapterOpen(SystemConfigManager.ConfigChapter.Chapter_One))
        {
            return;
        }
        ResourseManager.Instance.PlayAudioClipSure();
        // true makes the confirm panel ask about chapter one; the chapter two handler passes
        // false.
        MakeSurePanel.Instance.ShowByType(true);
        HidePanel();
    }

    /// <summary>
    /// Only Chapter_NotOpen counts as closed; every other state, Chapter_Finish included, lets the
    /// chapter be picked.
    /// </summary>
    bool GetChapterOpen(SystemConfigManager.ConfigChapter type)
    {
        bool bopen = true;
        SystemConfigManager.ConfigChapterState stchptr = SystemConfigManager.Instance.GetChpaterState(type);
        if (stchptr == SystemConfigManager.ConfigChapterState.Chapter_NotOpen)
        {
            bopen = false;
        }
        return bopen;
    }

    void OnClick_Chapter_2(GameObject go)
    {
        if (!GetChapterOpen(SystemConfigManager.ConfigChapter.Chapter_Two))
        {
            return;
        }
        ResourseManager.Instance.PlayAudioClipSure();
        MakeSurePanel.Instance.ShowByType(false);
        HidePanel();
    }

    void SetChapterShow()
    {
    }

    void SetDoneLabel()
    {
        // Applies the same rules to both chapters, each with its own label and objects.
        SystemConfigManager.ConfigChapterState st = SystemConfigManager.Instance.GetChpaterState(SystemConfigManager.ConfigChapter.Chapter_One);
        SetDoneLabel(st, Label_ChapterOneDone, obj_ChapterOneDone, obj_ChapterOneUnDone,obj_ChapterOneGrey,obj_ChapterOneTexture,obj_ChapterOneTexture2);
        SystemConfigManager.ConfigChapterState st1 = SystemConfigManager.Instance.GetChpaterState(SystemConfigManager.ConfigChapter.Chapter_Two);
        SetDoneLabel(st1, Label_ChapterTwoDone, obj_ChapterTwoDone, obj_ChapterTwoUnDone,obj_ChapterTwoGrey,obj_ChapterTwoTexture,obj_ChapterTwoTexture2);
    }
    void SetDoneLabel(SystemConfigManager.ConfigChapterState st, UILabel label, GameObject done, GameObject undone,GameObject grey,GameObject texture,GameObject greytexture)
    {
        // Clears all six objects first so nothing from an earlier show remains, then turns on only
        // what the state needs.
        label.gameObject.SetActive(false);
        done.SetActive(false);
        undone.SetActive(false);
        grey.SetActive(false);
        texture.SetActive(false);
        greytexture.SetActive(false);
        // Chapter_Open: color texture and the Done background, with no label.
        if(st==SystemConfigManager.ConfigChapterState.Chapter_Open){
            texture.SetActive(true);
            done.SetActive(true);
        }
        else{
            
        label.gameObject.SetActive(true);
        // Not open: grey texture and grey cover, with the not-open text.
        if(st==SystemConfigManager.ConfigChapterState.Chapter_NotOpen)
        {
            label.gameObject.SetActive(true);
            greytexture.SetActive(true);
            grey.SetActive(true);
            label.text="（未开启）";
        }
        else if(st==SystemConfigManager.ConfigChapterState.Chapter_Finish){
         label.gameObject.SetActive(true);
         texture.SetActive(true);
         undone.SetActive(true);
         label.text="（完成）"; }
        else if(st==SystemConfigManager.ConfigChapterState.Chapter_Open){
         texture.SetActive(true);
         undone.SetActive(true);
        }
        }
    }
    
}
