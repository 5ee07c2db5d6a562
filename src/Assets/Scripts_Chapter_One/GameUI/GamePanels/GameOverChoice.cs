/*
 * Runs the game-over screen for one dialogue id. SetShow marks the chapter done and splits the
 * dialogue's GameOverText on '|'. With two parts, a coroutine hides the game view, shows the first
 * text for a fixed wait, then shows the second text and the buttons; with one part, the second
 * label and buttons appear at once. The buttons return to the dialogue, restart, jump to chapter
 * two, or open ListPanel. Every handler reads CurrentDialogId, so SetShow must run first.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.Data.Info.Analyzer;

public class GameOverChoice : BasePanel 
{
    GameObject Obj_Back; //返回继续
    GameObject Obj_Restart; //重新开始
    GameObject Obj_ToTwo; //跳转到第二章
    GameObject Obj_list;

    //背景长类型
    GameObject Obj_Bg;
    GameObject Obj_lab;

    //随机结尾文字
    UILabel onelabel;
    UILabel twolabel;
    public enum GameOverShowType
    {
        Type_BlackShow, //出现黑屏的
        Type_ButtonShow, //一个卷看完的，出现四个按钮
    }
    /// <summary>
    /// Set in Awake so other panels can reach this one; it is null until this panel has woken.
    /// </summary>
    public static GameOverChoice Instance { get; set; }
    /// <summary>
    /// InitLabelText sets this on each SetShow; it starts as Type_BlackShow, the enum's first
    /// value.
    /// </summary>
    GameOverShowType GOverShowType { get; set; }
    /// <summary>
    /// 1-based: the code reads InfoMgr.Instance.Dialogues[CurrentDialogId - 1].
    /// </summary>
    public int CurrentDialogId { get; set; }
    protected override void Awake()
    {        
        Instance = this;
        this.SetPanel(this.gameObject);

        Obj_Restart = GetObj("Bg/gameover");
        Obj_Back = GetObj("Bg/up");
        Obj_ToTwo = GetObj("Bg/ToTwo");
        Obj_list = GetObj("Bg/Listbtn");


        Obj_Bg = this.GetObj("Bg");
        Obj_lab = this.GetObj("introduce");

        onelabel = GetObj("introduce/WordOne").GetComponent<UILabel>();
        twolabel = GetObj("introduce/WordTwo").GetComponent<UILabel>();
        Obj_Bg.SetActive(true);
        Obj_lab.SetActive(true);

        UIEventListener.Get(Obj_Restart).onClick = OnClick_Restart;
        UIEventListener.Get(Obj_Back).onClick = OnClick_Back;
        UIEventListener.Get(Obj_ToTwo).onClick = OnClick_ChapterTwo;
        UIEventListener.Get(Obj_list).onClick = OnClick_List;
    }

    //是否显示按钮
    void OnBtnShow(bool b)
    {
        Obj_Restart.SetActive(b);
        Obj_Back.SetActive(b);
        Obj_ToTwo.SetActive(b);
        Obj_list.SetActive(b);

    }


    //按钮的点击事件
    void OnClick_Back(GameObject obj)
    {
        // Records progress on the current dialogue. If that dialogue has a nonzero BackId, GameMgr
        // decides the return point from it; ids past the end of the list skip the lookup. The game
        // view is then restored and the dead state changed before the panel hides.
        ResourseManager.Instance.PlayAudioClipSure();
        //点击此按钮,GAMEOVER数据的前一款
        GameMgr.GetInstance().AddProgress(CurrentDialogId, AddProgressType.Type_Auto,true);
        if (CurrentDialogId <= InfoMgr.Instance.Dialogues.Count)
        {
            Dialogue curdata = InfoMgr.Instance.Dialogues[CurrentDialogId - 1];
            if (curdata != null)
            {
                int backid = curdata.BackId;
                if (0!=backid)
                {
                    GameMgr.GetInstance().DeadBackDecide(CurrentDialogId, backid);
                }
            }                
        }
        GameMgr.GetInstance().ShowGameCore(true);
        GameMgr.GetInstance().ChangeDeadInfo(true);
        HidePanel();
    }
    void OnClick_Restart(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();
        GameMgr.GetInstance().ShowGameCore(true);
        GameMgr.GetInstance().GameReStart();
        //点击这个按钮死亡对话重置为原来的最初的
        this.HidePanel();
    }
    //跳转到第二章
    void OnClick_ChapterTwo(GameObject obj)
    {
        //跳转到第二章
        SystemConfigManager.Instance.SetChapter(SystemConfigManager.ConfigChapter.Chapter_Two);
        GameMgr.GetInstance().ShowGameCore(true);
        GameMgr.GetInstance().GameReStart();
    }

    //跳转到列表
    void OnClick_List(GameObject obj)
    {
        ListPanel.Instance.ShowPanel();
    }

    void ShowChpaterTwoButton()
    {
        // Turns all four buttons on, then keeps exactly one of chapter-two and list. Chapter two
        // shows only at the chapter one true ending while still in chapter one; the list shows in
        // every other case.
        OnBtnShow(true);
        SystemConfigManager.ConfigChapter chapt = SystemConfigManager.Instance.GetChapter();
        if (chapt == SystemConfigManager.ConfigChapter.Chapter_One && CurrentDialogId == FilterDialogue.ChapterOne_TrueEnd)
        {
            Obj_ToTwo.SetActive(true);
            Obj_list.SetActive(false);
        }
        else
        {
            Obj_ToTwo.SetActive(false);
            Obj_list.SetActive(true);
        }
    }


    //显示gameover
    void ShowGameOverButton()
    {
        Obj_Bg.gameObject.SetActive(true);
        onelabel.gameObject.SetActive(false);
        twolabel.gameObject.SetActive(true);
        Obj_lab.gameObject.SetActive(true);
        ShowChpaterTwoButton();
    }

    //黑屏显示文字
    IEnumerator ShowGameOverBlack()
    {
        // Hides the game view and buttons so only the first text shows during the
        // GlobalDefine.GameOverPanelWordwaittime wait.
        GameMgr.GetInstance().ShowGameCore(false);
        OnBtnShow(false);
        onelabel.gameObject.SetActive(true);
        twolabel.gameObject.SetActive(false);
        Obj_lab.gameObject.SetActive(true);
        yield return new WaitForSeconds(GlobalDefine.GameOverPanelWordwaittime);
        onelabel.gameObject.SetActive(false);
        twolabel.gameObject.SetActive(true);
        Obj_Bg.gameObject.SetActive(true);
        ShowChpaterTwoButton();
    }


    //根据对话内容初始化文字
    void InitLabelText(int dialogindex)  
    {
        // Ids past the end of the list change nothing, so the labels and show type keep the values
        // from the previous call.
        if (dialogindex <= InfoMgr.Instance.Dialogues.Count)
        {
            Dialogue curdata = InfoMgr.Instance.Dialogues[dialogindex - 1];
            if (curdata != null)
            {
                string label = curdata.GameOverText;
                // Example: "A|B" splits into ["A","B"], so A and B fill the two labels and the
                // black-screen flow is used. Text without '|' stays whole in the first label and
                // picks the button flow. Any parts after the second are ignored.
                string[] destr = label.Split('|');
                if (destr.Length < 2)
                {
                    onelabel.text = label;
                    GOverShowType = GameOverShowType.Type_ButtonShow;
                }
                else
                {
                    onelabel.text = destr[0];
                    twolabel.text = destr[1];
                    GOverShowType = GameOverShowType.Type_BlackShow;
                }

            }
        }
    }
    public void SetShow(int dialogindex)
    {
        SystemConfigManager.Instance.SetChapterDone();
        gameObject.transform.localPosition = Vector3.zero;
        // The object must be active before StartCoroutine below, because Unity cannot start a
        // coroutine on an inactive object.
        gameObject.SetActive(true);
        this.CurrentDialogId = dialogindex;
        // Must run before the branch below, which depends on the show type this call sets.
        InitLabelText(CurrentDialogId);
        if (GOverShowType == GameOverShowType.Type_BlackShow)
        {
            StartCoroutine(ShowGameOverBlack());
        }
        else if (GOverShowType == GameOverShowType.Type_ButtonShow)
        {
            ShowGameOverButton();
        }
    }
}
