/*
 * GameMgr drives a chat-style story screen. Start loads configuration, resources and saved
 * progress, then resumes or begins the story, either directly or after login. UpdateInfo turns one
 * Dialogue into a queue of LineData, one per word plus a trailing decision or game-over line. The
 * consumeLine task takes one line at a time, and only while m_updaterRunning is false. updateLine
 * renders that line, and every path clears the flag through OnUpdateLineFinished. Scroll drags
 * pause and resume that consumer, wait lines arm timers polled in Update, and choices come back
 * through Decided or DeadBackDecide, which call UpdateInfo again.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using Assets.Scripts_Chapter_One.GameUI.GameCorePanel.DynamicScroll;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;

/// <summary>
/// A panel that is also the scene-wide story controller, reachable through GetInstance once Awake
/// has run.
/// </summary>
public class GameMgr:BasePanel
{
 
    #region 属性
    /// <summary>
    /// Stays false from Awake until Start has run initData, so Update does not poll timers or view
    /// items before the data they read exists.
    /// </summary>
    public bool CanUpdate
    {
        get;
        set;
    }
    /// <summary>
    /// Holds the most recent instance that ran Awake; it is null before any Awake.
    /// </summary>
    private static GameMgr m_gamemgr;
    #endregion

    #region 私有变量
    /// <summary>
    /// 对话管理
    /// </summary>
    DialogueMgr m_dialogueMgr = null;

    /// <summary>
    /// 对话框上移动画时间
    /// </summary>
    private float m_dialogueMoveUpDurationTime;

    /// <summary>
    /// 间隔时间
    /// </summary>
    private float m_spacingTime = 1f;


    /// <summary>
    /// Armed by setTimer; while true, updataTimer runs m_action once m_Timer has passed or quick
    /// mode is on.
    /// </summary>
    private bool m_isTimer;
    /// <summary>
    /// Armed by setTimerWait; when due, updateTimerWait continues with the next dialogue id stored
    /// in PlayerPrefsMgr. It shares m_Timer with m_isTimer, so arming one overwrites the other's
    /// deadline.
    /// </summary>
    private bool m_isTimerWait;
    /// <summary>
    /// Text of the first word of the current or next dialogue, used by SetNoti as the notification
    /// message.
    /// </summary>
    private string m_TimerText;
    private DateTime m_Timer;
    /// <summary>
    /// Callback that updataTimer runs when an m_isTimer deadline passes; setTimerWait leaves it
    /// untouched.
    /// </summary>
    private Action m_action;

    /// <summary>
    /// x and y hold the scroll drag delta. z holds DateTime.Now.Millisecond (0–999) at drag start,
    /// and at drag end it holds that value subtracted from the current Millisecond, so it is only
    /// the millisecond component and not a full timestamp.
    /// </summary>
    private Vector3 m_dragData;
    /// <summary>
    /// Drag accumulated on the logo touch area since the last press; its x sign decides open or
    /// close on release.
    /// </summary>
    private Vector2 m_earDragDirect;
    /// <summary>
    /// Dialogue last loaded by UpdateInfo, and the one whose Id AddProgress records.
    /// </summary>
    private Dialogue m_currDialog;
    /// <summary>
    /// Line currently handed to updateLine; it is reset to null when updateLine finishes its
    /// switch.
    /// </summary>
    private LineData m_currLineData;
    /// <summary>
    /// Lines produced by produceLines and waiting for consumeLine, in word order, followed by one
    /// decision or game-over line.
    /// </summary>
    private Queue<LineData> m_nextLinesQueue;
    /// <summary>
    /// Long-running task over consumeLine; startGame and OnDragEnded start it, while drags, Restart
    /// and gotoBookMark stop it.
    /// </summary>
    private TaskManager.TaskState m_lineConsumer;
    /// <summary>
    /// Task wrapping updateLine for the line being shown.
    /// </summary>
    private TaskManager.TaskState m_lineUpdater;
    /// <summary>
    /// Task running setViewPlus for word, head and button lines; its Finished event releases the
    /// consumer.
    /// </summary>
    private TaskManager.TaskState m_lineAnimExecutor;
    /// <summary>
    /// True only until the first UpdateInfo call, which may use that call to skip the scroll and
    /// spacing delays.
    /// </summary>
    private bool m_isGameStart = true;

    #endregion

    #region ngui物体
    /// <summary>
    /// 游戏内容界面UIParent
    /// </summary>
    private GameObject obj_DialogeRoot;

    /// <summary>
    /// 游戏内容界面UIParent
    /// </summary>
    private GameObject obj_root;

    /// <summary>
    /// 背景图
    /// </summary>
    private GameObject backgroundobj;

    /// <summary>
    /// 开启对话框面板
    /// </summary>
    private GameObject m_btnOpenBottomPanel;

    /// <summary>
    /// 开启官方网站
    /// </summary>
    private GameObject m_btnOpenWebSet;

    /// <summary>
    /// Touch area for the logo: a click toggles the web button, a drag accumulates direction, and
    /// release opens or closes by that direction.
    /// </summary>
    private GameObject m_urlclick;

    /// <summary>
    /// 滑动列表
    /// </summary>
    private UIScrollView m_scrollView;

    /// <summary>
    /// panel
    /// </summary>
    private UIPanel m_Panel;

    /// <summary>
    /// UIPanel on the background object; SetPanelBmg shows or hides it through its alpha.
    /// </summary>
    private UIPanel m_BmgUIPanel;

    /// <summary>
    /// Background-music source; Start disables it, and PlayBgMusic enables and plays it.
    /// </summary>
    private AudioSource m_audioSource;

    /// <summary>
    /// Label faded in and out by ShowBubbleType.
    /// </summary>
    private UILabel m_BubbleLabel;

    /// <summary>
    /// Plays "webbuttonAnima" forward to reveal the web button and with negative speed to hide it.
    /// </summary>
    private Animation m_webAnim;

    private bool m_canUpdateLine;

    /// <summary>
    /// Busy flag that consumeLine sets after starting a line and OnUpdateLineFinished clears; while
    /// true, no further line is dequeued.
    /// </summary>
    private bool m_updaterRunning;

    /// <summary>
    /// Screen sleep timeout captured in initData, restored whenever lines stop flowing or a drag
    /// begins.
    /// </summary>
    private int m_savedScreenTimeout;

    /// <summary>
    /// Full-screen text for feature lines, shown while the scroll view is hidden.
    /// </summary>
    private UILabel m_SpecialUiLabel;

    /// <summary>
    /// Chapter title text set by ShowTitle.
    /// </summary>
    private UILabel m_TitleLabel;

    int m_dialogueBoxHeight = 170;

    /// <summary>
    /// Count of dialogue items that setView uses in its height calculation.
    /// </summary>
    int m_showMaxCount = GlobalDefine.DialogeitemShow_num;

    /// <summary>
    /// Effect shown for 2 s by effectone lines.
    /// </summary>
    private GameObject m_effectone;

    /// <summary>
    /// Effect shown for 1.5 s by effecttwo lines.
    /// </summary>
    private GameObject m_effecttwo;

    /// <summary>
    /// Prefab handed to GameCoreViewManager.SetPrefab in Awake, together with dyicon, dyitem and
    /// the table root.
    /// </summary>
    public GameObject dybtn;

    public GameObject dyicon;

    public GameObject dyitem;
    #endregion

    #region 系统回调方法

    /// <summary>
    /// Caches child objects by hierarchy path. Transform.Find returns null for a path that does not
    /// exist, so each path here must match the prefab, or the following .gameObject or GetComponent
    /// call throws.
    /// </summary>
    void Awake() {

        // Set first, so GetInstance already works for anything invoked later in Awake.
        m_gamemgr = this;
        
        CanUpdate = false;

        obj_DialogeRoot = transform.Find("DialogeRoot/ScrollView/Table").gameObject;
        obj_root = transform.Find("DialogeRoot").gameObject;
        m_Panel = transform.Find("DialogeRoot/ScrollView").GetComponent<UIPanel>();
        
        m_btnOpenBottomPanel = transform.Find("DialogeRoot/Gackground/BackGround/openbutton").gameObject;
        m_btnOpenWebSet = transform.Find("DialogeRoot/Gackground/BackGround/webbutton").gameObject;
        m_webAnim = transform.Find("DialogeRoot/Gackground/BackGround/webbutton/Anima").GetComponent<Animation>();

        backgroundobj = transform.Find("DialogeRoot/Gackground").gameObject;

        m_BubbleLabel = transform.Find("BubbleLabel").GetComponent<UILabel>();

        // The scroll view sits on the same object as m_Panel, which is how clip offsets and
        // positions set later move the visible area.
        m_scrollView = m_Panel.GetComponent<UIScrollView>();

        m_audioSource = GetComponent<AudioSource>();

        m_urlclick = transform.Find("DialogeRoot/Gackground/BackGround/urlclick").gameObject;

        m_BmgUIPanel = transform.Find("DialogeRoot/Gackground").GetComponent<UIPanel>();

        m_TitleLabel = transform.Find("DialogeRoot/Gackground/1/Label").GetComponent<UILabel>();

        m_SpecialUiLabel = transform.Find("DialogeRoot/Gackground/BackGround/Title/FeatureLabel").GetComponent<UILabel>();

        m_effectone = transform.Find("EffectRoot/rootone").gameObject;

        m_effecttwo = transform.Find("EffectRoot/roottwo").gameObject;

        // The content roots start visible, while both effects and the feature label stay hidden
        // until their line types run.
        obj_root.SetActive(true);
        obj_DialogeRoot.SetActive(true);

        m_effectone.SetActive(false);
        m_effecttwo.SetActive(false);

        m_SpecialUiLabel.gameObject.SetActive(false);

        // Hooks the logo area's click, drag and press, so a tap toggles the web button and a swipe
        // opens or closes it by direction.
        UIEventListener.Get(m_btnOpenBottomPanel).onClick = OpenBottomPanel;

        UIEventListener.Get(m_urlclick).onClick = OnClickLogo;
        UIEventListener.Get(m_urlclick).onDrag = OnDragEar;
        UIEventListener.Get(m_urlclick).onPress = OnLogoPress;

        UIEventListener.Get(m_btnOpenWebSet).onClick = OnClickUrl;

        // Global managers are set up here, before Start's initData relies on them.
        UIManager.Instance.InitPanel(GameObject.Find("UIRoot"));
        SystemConfigManager.Instance.SetLifeState(true);
        GameTool.InitDir();
        // Gives the item factory its prefabs and the table under which dialogue items are placed.
        GameCoreViewManager.Instance.SetPrefab(dybtn, dyicon, dyitem, obj_DialogeRoot);
        this.SetPanel(this.gameObject);
    }

    /// <summary>
    /// Order matters: the web button and music start off, initData builds all data, and only then
    /// is CanUpdate raised. After that the game is loaded now or after login, and finally progress
    /// is saved and the title shown.
    /// </summary>
    void Start()
    {
        if (m_btnOpenWebSet!=null)
        {
            m_btnOpenWebSet.SetActive(false);
        }

        if (m_audioSource != null)
        {
            // The source loops but stays disabled, so nothing plays until PlayBgMusic enables it.
            m_audioSource.loop = true;
            m_audioSource.enabled = false;
        }


        // Update polls GameCoreViewManager, which initData prepares, so CanUpdate is raised only
        // after this call.
        initData();

        CanUpdate = true;

        // Registers the public server gate if none is known yet.
        testHttpGetServer();

        // When LoginMgr already reports a login, the game loads at once; otherwise LoginLoad waits
        // for login first.
        if (cybeZo.TSingleton<LoginMgr>.Instance.IsLogin)
        {
            StartCoroutine(loadGame());
        }
        else
        {
            StartCoroutine(LoginLoad());
        }

        MemoryConfigManager.Instance.ClearMemoryRestartInfo();
        // Saves progress and bookmarks right after startup.
        StoreAllProgress();

        ShowTitle();
    }

    /// <summary>
    /// Each frame once CanUpdate is true, checks both wait timers and then lets GameCoreViewManager
    /// refresh its items.
    /// </summary>
    void Update()
    {
        if (CanUpdate)
        {
            updataTimer();
            GameCoreViewManager.Instance.UpdateItem();
        }


    }


    #endregion

    #region 基本方法

    /// <summary>
    /// Only a true value does anything: it starts the reveal. A false value never hides the button.
    /// </summary>
    void ShowUrlAnima(bool brul)
    {
        if (brul)
        {
            // Started by name so that OnClickLogo and OnLogoPress can stop it with
            // StopCoroutine("openLogo"); Unity only stops coroutines by name when they were
            // started by name.
            StartCoroutine("openLogo");
        }
    }
    /// <summary>
    /// Reveals the web button, keeps it for GameWebWaittime, plays the clip backwards and hides the
    /// button when it ends. Everything except the click sound is skipped when the button, the
    /// Animation or the clip state is missing.
    /// </summary>
    IEnumerator openLogo()
    {
        ResourseManager.Instance.PlayAudioClipSure();
        if (null != m_btnOpenWebSet && m_webAnim != null && m_webAnim["webbuttonAnima"] != null)
        {
            // Rewinds to the start with forward speed, because a previous reverse play leaves time
            // at 0 and speed at -1.
            m_webAnim["webbuttonAnima"].time = 0f;
            m_webAnim["webbuttonAnima"].speed = 1;

            m_webAnim.Play("webbuttonAnima");
            m_btnOpenWebSet.SetActive(true);

            yield return new WaitForSeconds(GlobalDefine.GameWebWaittime);
            // Reverse playback: starting at the clip length with speed -1 runs the reveal
            // backwards, and the following wait lasts one clip length.
            m_webAnim["webbuttonAnima"].time = m_webAnim["webbuttonAnima"].length;
            m_webAnim["webbuttonAnima"].speed = -1;
            m_webAnim.Play("webbuttonAnima");
            yield return new WaitForSeconds(m_webAnim["webbuttonAnima"].length);

            m_btnOpenWebSet.SetActive(false);
        }

        yield return null;
    }
    /// <summary>
    /// Hides only: plays the reveal backwards from its end, then deactivates the button; like
    /// openLogo it does nothing visible without the animation state.
    /// </summary>
    IEnumerator closeLogo()
    {
        ResourseManager.Instance.PlayAudioClipSure();
        if (null != m_btnOpenWebSet && m_webAnim != null && m_webAnim["webbuttonAnima"] != null)
        {
            m_webAnim["webbuttonAnima"].time = m_webAnim["webbuttonAnima"].length;
            m_webAnim["webbuttonAnima"].speed = -1;
            m_webAnim.Play("webbuttonAnima");
            yield return new WaitForSeconds(m_webAnim["webbuttonAnima"].length);

            m_btnOpenWebSet.SetActive(false);
        }

        yield return null;
    }

    /// <summary>
    /// Opens ResourseManager's URL in the system browser, then starts the hide animation for the
    /// button.
    /// </summary>
    void openLink()
    {
        ResourseManager.Instance.PlayAudioClipSure();
        Application.OpenURL(ResourseManager.Instance.UrlZyzz);
        StartCoroutine("closeLogo");
    }

    /// <summary>
    /// 重新启动游戏
    /// </summary>
    void Restart()
    {
        //重置链接官网
        m_btnOpenWebSet.SetActive(false);

        // Stops the line consumer first, so no queued line starts while the view is being torn
        // down.
        m_lineConsumer.Stop();

        //禁止滚动背景
        m_scrollView.enabled = false;

        //删除回调
        m_scrollView.onDragBegan = null;
        // Clears the drag callbacks, so a drag during teardown cannot restart the consumer through
        // OnDragEnded.
        m_scrollView.onDragEnded = null;

        // Drops pending lines.
        m_nextLinesQueue.Clear();

        // Removal runs as a coroutine on this object, alongside the reload below.
        StartCoroutine(GameCoreViewManager.Instance.AllRemove());

        // Reloads the scene, so Awake and Start run again and rebuild state from saved data.
        StartCoroutine(ReLoad());
    }

    /// <summary>
    /// Reloads the currently loaded scene by index.
    /// </summary>
    IEnumerator ReLoad()
    {
        Application.LoadLevel(Application.loadedLevel);
        yield return null;
    }

    /// <summary>
    /// Starts the login coroutine, waits 0.1 s, then polls IsLogin every frame with no upper bound,
    /// so loadGame runs only after login reports success.
    /// </summary>
    IEnumerator LoginLoad()
    {
        StartCoroutine(LoginMgr.GetInstance().LoginSuccess());

        yield return new WaitForSeconds(0.1f);

        while (!LoginMgr.GetInstance().IsLogin)
        {
            yield return null;
        }

        StartCoroutine(loadGame());
    }


    /// <summary>
    /// Always resets the life state. For a game-over dialogue of type GameOver it also hides the
    /// bottom button, disables dragging, leaves quick mode and mutes the music.
    /// </summary>
    void SetDeadInfo(Dialogue dilog)
    {
        SystemConfigManager.Instance.SetLifeState(true);
        if (dilog.GameOver && dilog.GType == GameOverType.GameOver)
        {          
            ChangeDeadInfo(false);
            BottomSetting.Instance.IsEnterQuick = false;
            BmgState(true);
        }
    }

    //bubblelable显示与隐藏
    IEnumerator ShowBubbleType()
    {
        // A zero-duration tween snaps alpha to 0 before the fade-in. The fade-out starts after 1
        // s, before the 1.5 s fade-in has finished, so it begins from a partly faded-in alpha.
        TweenAlpha.Begin(m_BubbleLabel.gameObject, 0, 0);
        TweenAlpha.Begin(m_BubbleLabel.gameObject, 1.5f, 1);
        yield return new WaitForSeconds(1);

        TweenAlpha.Begin(m_BubbleLabel.gameObject, 0.5f, 0);
        yield return new WaitForSeconds(1);
    }

    #endregion

    #region  数据加载
    /// <summary>
    /// Order matters: configs, resources, dialogue info and chapter progress must load before
    /// DynamicDialogBoxManager receives ProgressMgr. The filter and line processor need that
    /// progress, and the bookmark and view managers need the box list built by InitData.
    /// </summary>
    private void initData()
    {
        SystemConfigManager.Instance.Init();

        MemoryConfigManager.Instance.Init();

        ResourseManager.Instance.LoadResource();

        InfoMgr.Instance.LoadInfo();
        
        ChapterMgr.Instance.InitProgress();

        DynamicDialogBoxManager.Instance.InitData(ChapterMgr.Instance.ProgressMgr);

        m_dialogueMgr = new DialogueMgr();
        
        // DialogueMgr receives the box list that all height calculations below (setView,
        // setViewPlus, drag checks, gotoBookMark) measure.
        m_dialogueMgr.DialogeBoxs = DynamicDialogBoxManager.Instance.ListDialogBox;

        // Scrolling stays off until startGame or ChangeDragState enables it.
        m_scrollView.enabled = false;

        // Needs ChapterMgr progress, which InitProgress loaded above, to know the saved branch
        // choice.
        InitFilterData();

        InitLineProcessor();

        ChapterMgr.Instance.InitBookMarkProgress();

        BookMarkPanel.Instance.InitDataInfo(DynamicDialogBoxManager.Instance.ListDialogBox);

        GameCoreViewManager.Instance.InitData(DynamicDialogBoxManager.Instance.ListDialogBox, null);

        m_earDragDirect = new Vector2();
        m_earDragDirect.x = 0;
        m_earDragDirect.y = 0;

        // Captured before any line changes it, so consumeLine and OnDragBegan can restore it
        // later.
        m_savedScreenTimeout = Screen.sleepTimeout;

        // A duration of 0 puts the view at the bottom of any restored content immediately.
        StartCoroutine(setView(0));
    }

    /// <summary>
    /// Resets the queue, busy flag and current-line state, and creates the consumer task over
    /// consumeLine; startGame and OnDragEnded call Start on it.
    /// </summary>
    void InitLineProcessor()
    {
        m_nextLinesQueue = new Queue<LineData>();
        m_canUpdateLine = true;
        m_updaterRunning = false;

        m_currDialog = null;
        m_currLineData = null;
        m_lineAnimExecutor = null;
        m_lineUpdater = null;

        m_dragData = new Vector3();

        m_lineConsumer = TaskManager.CreateTask(consumeLine());
        
    }

    #endregion

    #region 公共方法
    /// <summary>
    /// Plays the click sound and opens the bottom settings panel.
    /// </summary>
    void OpenBottomPanel(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();
        BottomSetting.Instance.ShowPanel();
    }

    /// <summary>
    /// Starts music, enables scrolling with its drag callbacks, and fills the queue for decideId
    /// through UpdateInfo. The consumer is started last, so it begins with those lines already
    /// queued.
    /// </summary>
    void startGame(int decideId)
    {
        //播放背景音乐
        PlayBgMusic();
        m_scrollView.enabled = true;
        m_scrollView.onDragBegan = OnDragBegan;
        m_scrollView.onDragEnded = OnDragEnded;
        UpdateInfo(decideId);
        m_lineConsumer.Start();
    }

    /// <summary>
    /// Snaps this panel's alpha to 0, then waits 1 s.
    /// </summary>
    IEnumerator hideLoadGame()
    {
        TweenAlpha.Begin(gameObject, 0, 0);
        yield return new WaitForSeconds(1f);

    }


    IEnumerator showDialogueBoxAnimation(int decideId)
    {
        yield return null;
    }

    /// <summary>
    /// Passes the map name, the next dialogue id, the current dialogue id and the position index to
    /// MapPanel.
    /// </summary>
    void OpenMapPanel(string name, int nextid, int currentid, int posindex)
    {
        MapPanel.Instance.ShowPanel(name, nextid,currentid, posindex);
    }

    /// <summary>
    /// Shows or hides the whole DialogeRoot (scroll view and background) according to bview.
    /// </summary>
    void ShowViewBg(bool bview,bool bgg){

        obj_root.SetActive(bview);
    }

    /// <summary>
    /// Renders m_currLineData by type. Every branch must end with m_updaterRunning cleared, either
    /// directly through OnUpdateLineFinished, through the setViewPlus task's Finished event, or
    /// from PlayAnim after the clip; otherwise consumeLine never takes another line. Branches that
    /// yield keep this task alive until they finish.
    /// </summary>
    IEnumerator updateLine()
    {
        if (m_currLineData != null)
        {
            switch (m_currLineData.type)
            {
                case LineType.animation:
                    {
                        // Arguments are read now, because m_currLineData is set to null when this
                        // switch ends, before the animation completes.
                        StartCoroutine(PlayAnim(m_currLineData.info, m_currLineData.nextdialogid,m_currLineData.soundtype));
                        break;
                    }
                case LineType.mapbutton:
                    {
                        // The map line counts as finished as soon as the panel is shown.
                        OpenMapPanel(m_currLineData.info, m_currLineData.nextdialogid,m_currLineData.decideid ,m_currLineData.mapposindex);
                        OnUpdateLineFinished(false);
                        break;
                    }
                case LineType.word:
                case LineType.head:
                    {
                        if (m_currLineData.type == LineType.word)
                        {
                            DynamicDialogBoxManager.Instance.AddDyItem(m_currLineData.content, m_currLineData.name);
                        }
                        else if (m_currLineData.type == LineType.head)
                        {
                            DynamicDialogBoxManager.Instance.AddDyIcon(m_currLineData.content, m_currLineData.info, m_currLineData.name);
                        }

                        // mutisound takes precedence over soundtype. It is split on '|' and each
                        // part is prefixed with "Sound", so "3|7" plays "Sound3" and "Sound7" in
                        // the same frame.
                        if (m_currLineData.mutisound!=null && m_currLineData.mutisound.Length>0)
                        {
                            string[] sd = m_currLineData.mutisound.Split(new char[] {'|'});
                            for (int j = 0; j < sd.Length; j++)
                            {
                                ResourseManager.Instance.PlayAudioClipInfo("Sound" +sd[j]);
                            }
                           
                        } else if (m_currLineData.soundtype != SoundType.None)
                        {
                            ResourseManager.Instance.PlayAudioClipInfo(m_currLineData.soundtype.ToString());
                        }

                        //计算间隔时间，通过内容
                        m_spacingTime = m_currLineData.content.Length * GlobalDefine.Dialogespaceveryword_time;

                        // Floor of 1 s for normal pacing; the quick-mode value below is applied
                        // after this floor.
                        if (m_spacingTime < 1)
                        {
                            m_spacingTime = 1;
                        }

                        // Quick mode shortens the pause, except on a dialogue that ends the game
                        // with GameOver type, which keeps normal pacing.
                        if (BottomSetting.Instance.IsEnterQuick)
                        {
                            if (!(m_currDialog.GameOver && m_currDialog.GType == GameOverType.GameOver))
                            {
                                m_spacingTime = GlobalDefine.Dialogespacequickword_time;
                            }
                        }

                        // Scrolls to the new item and waits m_spacingTime. OnUpdateLineFinished
                        // ignores its argument, so the busy flag clears whenever Finished is
                        // raised.
                        m_lineAnimExecutor = TaskManager.CreateTask(setViewPlus((m_dialogueMoveUpDurationTime), m_spacingTime, null));

                        m_lineAnimExecutor.Finished += OnUpdateLineFinished;

                        m_lineAnimExecutor.Start();
                        break;
                    }
                // Hides the scroll view and shows the feature text with 0.5 s fades, holding for
                // ftime in between; the line lasts about ftime + 0.5 s before the view returns and
                // the line finishes.
                case LineType.feature:
                    {
                        m_scrollView.enabled = false;
                        m_scrollView.gameObject.SetActive(false);
                        m_SpecialUiLabel.text = m_currLineData.content;
                        m_SpecialUiLabel.gameObject.SetActive(true);
                        TweenAlpha.Begin(m_SpecialUiLabel.gameObject, 0.5f, 1);
                        float ftime = GlobalDefine.DialogewordFeature_time;
                        if (BottomSetting.Instance.IsEnterQuick)
                        {
                            ftime = GlobalDefine.DialogewordFeature_quicktime;
                        }
                        // This yield is inside updateLine itself, so m_updaterRunning stays true
                        // and no other line starts until the branch ends.
                        yield return new WaitForSeconds(ftime);
                        TweenAlpha.Begin(m_SpecialUiLabel.gameObject, 0.5f, 0);
                        yield return new WaitForSeconds(0.5f);
                        m_scrollView.gameObject.SetActive(true);
                        m_SpecialUiLabel.gameObject.SetActive(false);

                        m_scrollView.enabled = true;
                        OnUpdateLineFinished(false);
                        break;
                    }
                // Hides the content, shows effect one for 2 s, then restores the content and
                // scrolling before finishing the line.
                case LineType.effectone:
                    {
                        ResourseManager.Instance.PlayAudioClipInfo(m_currLineData.soundtype.ToString());
                        m_scrollView.enabled = false;
                        ShowViewBg(false,false);
                        m_effectone.SetActive(true);

                        yield return new WaitForSeconds(2f);

                        m_effectone.SetActive(false);
                        ShowViewBg(true,true);
                        m_scrollView.enabled = true;
                        OnUpdateLineFinished(false);
                        break;
                    }
                // Same as effectone, but with the second effect for 1.5 s.
                case LineType.effecttwo:
                    {
                        ResourseManager.Instance.PlayAudioClipInfo(m_currLineData.soundtype.ToString());
                        m_scrollView.enabled = false;
                        ShowViewBg(false,false);
                        m_effecttwo.SetActive(true);

                        yield return new WaitForSeconds(1.5f);

                        m_effecttwo.SetActive(false);
                        ShowViewBg(true,true);
                        m_scrollView.enabled = true;
                        OnUpdateLineFinished(false);
                        break;
                    }
                // Adds a two- or one-button item for the current dialogue, passing righttext
                // before lefttext. Progress beyond it depends on Decided being called with the
                // chosen next id.
                case LineType.button:
                case LineType.onebutton:
                    {
                        DialogeBoxType type = m_currLineData.type == LineType.button ? DialogeBoxType.button : DialogeBoxType.onebutton;

                        DynamicDialogBoxManager.Instance.AddDyButton(m_currLineData.righttext, m_currLineData.lefttext, 0, type, m_currDialog.Id);

                        // Outside quick mode the wait keeps the current m_spacingTime. Because
                        // word lines are queued before the button line, that is usually the pause
                        // computed for the last word; with no words it is the value UpdateInfo
                        // set.
                        if (BottomSetting.Instance.IsEnterQuick)
                        {
                            m_spacingTime = GlobalDefine.Dialogespacing_quicktime;
                        }

                        m_lineAnimExecutor = TaskManager.CreateTask(setViewPlus(m_dialogueMoveUpDurationTime, m_spacingTime, null));

                        m_lineAnimExecutor.Finished += OnUpdateLineFinished;

                        m_lineAnimExecutor.Start();
                        break;
                    }
                // Quick mode jumps straight to the next dialogue. Otherwise a new wait stores its
                // start time, the waiting flag and the next id, then arms the m_isTimerWait
                // deadline. A wait that was already pending, for example across a restart, uses
                // only the remaining time: waittingtime 600 with 250 s elapsed leaves 350 s, and
                // none left means continuing at once.
                case LineType.wait:
                    {
                        if (BottomSetting.Instance.IsEnterQuick)
                        {
                            UpdateInfo(m_currLineData.nextdialogid);
                        }
                        else
                        {
                            DateTime now = System.DateTime.Now;
                            bool bwait = PlayerPrefsMgr.GetInstance().GetWaitting();
                            if (!bwait)
                            {
                                //为空
                                string timeNew = now.ToString();
                                // The start time is saved as text, so the elapsed time can be
                                // computed from GameTool.LoadTime after a restart.
                                GameTool.SaveTime(timeNew);
                                PlayerPrefsMgr.GetInstance().SetWaitting(true);
                                PlayerPrefsMgr.GetInstance().SetNextWaitDialogId(m_currLineData.nextdialogid);
                                // waittingtime is in seconds; updateTimerWait continues with the
                                // stored next id once this deadline passes.
                                setTimerWait(true, now.AddSeconds(m_currLineData.waittingtime));
                                setTimerText(m_currLineData.nextdialogid);
                            }
                            else
                            {
                                //不为空
                                TimeSpan ts1 = now.Subtract(GameTool.LoadTime());
                                int time = (int)ts1.TotalSeconds;
                                int remainTime = m_currLineData.waittingtime - time;
                                if (remainTime > 0)
                                {
                                    int nextDialogId = m_currLineData.nextdialogid;
                                    // The id is copied to a local because the lambda runs later,
                                    // after m_currLineData has been set to null.
                                    setTimer(true, now.AddSeconds(remainTime), () =>
                                    {
                                        UpdateInfo(nextDialogId);
                                        PlayerPrefsMgr.GetInstance().SetWaitting(false);
                                        SaveProgress();
                                    });
                                    setTimerText(m_currLineData.nextdialogid);
                                }
                                else
                                {
                                    UpdateInfo(m_currLineData.nextdialogid);
                                    PlayerPrefsMgr.GetInstance().SetWaitting(false);
                                    SaveProgress();
                                }
                            }
                        }
                        // The wait line itself finishes at once; the consumer then idles because
                        // nothing is queued until UpdateInfo runs for the next dialogue.
                        OnUpdateLineFinished(false);
                        break;
                    }
                // Dead shows the death panel, whose callback is DeadBackDecide. GameOver shows
                // GameOverChoice after GameOverPanelWaittime. Both scroll assignments happen in
                // the same call, so the scroll view ends up enabled.
                case LineType.gameover:
                    {
                        m_scrollView.enabled = false;
                        if (m_currLineData.gtype == GameOverType.Dead)
                        {
                            DeadSetting.Instance.DeadPanelShow(m_currLineData.decideid, m_currLineData.backid, DeadBackDecide);
                        }
                        else if (m_currLineData.gtype == GameOverType.GameOver)
                        {
                            StartCoroutine(GameOverWait(m_currLineData.decideid));
                        }
                        m_scrollView.enabled = true;
                        OnUpdateLineFinished(false);
                        break;
                    }

            }

            // Cleared so that each line is handled once.
            m_currLineData = null;
        }
        yield return null;
    }


    /// <summary>
    /// Releases consumeLine so it can dequeue the next line; the argument is not used.
    /// </summary>
    void OnUpdateLineFinished(bool manual)
    {
        m_updaterRunning = false;
    }


    /// <summary>
    /// Restores the sleep timeout. When all items fit in the clip area nothing is paused. Otherwise
    /// the consumer and the current scroll animation stop, so new lines do not pull the view to the
    /// bottom while the player scrolls back.
    /// </summary>
    void OnDragBegan(Vector2 totalDelta)
    {
        if (Screen.sleepTimeout == SleepTimeout.NeverSleep)
        {
            Screen.sleepTimeout = m_savedScreenTimeout;
        }

        float totalHeight = GameTool.getItemHeight(m_dialogueMgr.DialogeBoxs, m_dialogueMgr.DialogeBoxs.Count);
        float clipHeight = m_Panel.GetViewSize().y;

        if (totalHeight <= clipHeight)
        {
            return;
        }

        if (m_lineConsumer != null)
        {
            m_lineConsumer.Stop();
        }

        if (m_lineAnimExecutor != null)
        {
            m_lineAnimExecutor.Stop();
        }

        // Records the drag start; z is the current millisecond component, later turned into a
        // difference by OnDragEnded.
        m_dragData.x = totalDelta.x;
        m_dragData.y = totalDelta.y;
        m_dragData.z = System.DateTime.Now.Millisecond;
    }


    /// <summary>
    /// Resumes line flow only when the player has scrolled back to within 100 units of the bottom.
    /// Example: totalHeight 2000, clip 800, clipOffset.y -1150 gives 1150 + 100 + 800 = 2050 &gt;
    /// 2000, so it resumes; at -1000 it gives 1900 and stays paused until a later drag ends lower.
    /// </summary>
    void OnDragEnded(Vector2 totalDelta)
    {
        m_dragData.x = totalDelta.x;
        m_dragData.y = totalDelta.y;
        m_dragData.z = System.DateTime.Now.Millisecond - m_dragData.z;
        m_canUpdateLine = true;

        float totalHeight = GameTool.getItemHeight(m_dialogueMgr.DialogeBoxs, m_dialogueMgr.DialogeBoxs.Count);
        float clipHeight = m_Panel.GetViewSize().y;

        // Content that fits the view was never paused by OnDragBegan, so there is nothing to
        // resume.
        if (totalHeight <= clipHeight)
        {
            return;
        }

        if (-m_Panel.clipOffset.y + 100 + clipHeight > totalHeight)
        {
            m_lineConsumer.Start();
        }

    }


    /// <summary>
    /// Waits GameOverPanelWaittime, then shows the game-over choice for dialogue id.
    /// </summary>
    IEnumerator GameOverWait(int id)
    {
        yield return new WaitForSeconds(GlobalDefine.GameOverPanelWaittime);
        GameOverChoice.Instance.SetShow(id);
    }

    /// <summary>
    /// Arms the deadline together with the callback that updataTimer will run.
    /// </summary>
    private void setTimer(bool isTimer, DateTime time, Action act)
    {
        m_isTimer = isTimer;
        m_Timer = time;
        m_action = act;
    }

    /// <summary>
    /// Arms only the deadline; updateTimerWait reads the next id from PlayerPrefsMgr when it fires.
    /// </summary>
    private void setTimerWait(bool isTimer, DateTime time)
    {
        m_isTimerWait = isTimer;
        m_Timer = time;

    }

    /// <summary>
    /// 设置通知文字
    /// </summary>
    /// <param name="nextDialogueId"></param>
    private void setTimerText(int nextDialogueId)
    {
        Dialogue dialogue = InfoMgr.Instance.Dialogues[nextDialogueId - 1];
        m_TimerText = dialogue.WordsList[0].Content;
    }

    /// <summary>
    /// Leaves m_TimerText unchanged when the dialogue is null or has no words.
    /// </summary>
    private void setTimerText(Dialogue dialog)
    {
        if (dialog!=null)
        {
            if (dialog.WordsList.Count>0)
            {
                m_TimerText = dialog.WordsList[0].Content;
            }
        }
    }

    /// <summary>
    /// Fires when the deadline has passed or quick mode is on, so turning on quick mode ends a
    /// pending wait on the next frame. The flag is cleared before the callback, so a callback that
    /// re-arms the timer is not undone.
    /// </summary>
    private void updataTimer()
    {
        if (m_isTimer)
        {
            if (System.DateTime.Now.CompareTo(m_Timer) >= 0 || BottomSetting.Instance.IsEnterQuick)
            {
                PlayerPrefsMgr.GetInstance().SetWaitting(false);
                int nextid = PlayerPrefsMgr.GetInstance().GetNextWaitDialogId();
                m_isTimer = false;
                if (m_action != null)
                {
                    m_action();
                }

            }
        }
        updateTimerWait();
    }

    /// <summary>
    /// Uses the next id saved in PlayerPrefsMgr when the wait began, not the current line, so it
    /// still continues to the right dialogue after a restart.
    /// </summary>
    private void updateTimerWait()
    {
        if (m_isTimerWait)
        {
            if (System.DateTime.Now.CompareTo(m_Timer) >= 0 || BottomSetting.Instance.IsEnterQuick)
            {
                PlayerPrefsMgr.GetInstance().SetWaitting(false);
                int nextid = PlayerPrefsMgr.GetInstance().GetNextWaitDialogId();
                m_isTimerWait = false;
                UpdateInfo(nextid);      
            }
        }
    }

    /// <summary>
    /// Saves chapter progress and dialogue lines, then bookmark progress.
    /// </summary>
    private void StoreAllProgress()
    {
        SaveProgress();
        ChapterMgr.Instance.SaveMarkBookProgress();
    }

    /// <summary>
    /// Unity calls this with true when the app is paused and false when it resumes: pausing posts a
    /// notification with the pending text, and resuming clears notifications.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        Debug.Log("storyline : OnApplicationPause" + paused);

        if (!paused)
        {
            GameTool.CleanNotification();
        }
        else
        {
            SetNoti();
        }

        
    }

    /// <summary>
    /// Clears existing notifications before posting m_TimerText with the current time; UpdateInfo
    /// also calls it, so the text always follows the latest dialogue.
    /// </summary>
    void SetNoti()
    {
        GameTool.CleanNotification();
        DateTime systemTime = System.DateTime.Now;
        Debug.Log("SystemDateTime" + systemTime.Hour + "." + systemTime.Minute + "." + systemTime.Second+ m_TimerText);
        GameTool.NotificationMessageNow(m_TimerText, systemTime);
    }

    /// <summary>
    /// Adds ThirdPtfMgr when this object lacks it, and initialises the SDK unless the channel type
    /// is 1.
    /// </summary>
    void testSDK()
    {
        if (this.gameObject.GetComponent<ThirdPtfMgr>() == null)
        {
            this.gameObject.AddComponent<ThirdPtfMgr>();
        }

        if (ThirdPtfMgr.Instance.GetChannelType() != 1)
        {
            ThirdPtfMgr.Instance.SDKInit();
        }

    }

    /// <summary>
    /// Asks RemoteManager to connect to the publish server.
    /// </summary>
    void testConnectPublicSer()
    {
        RemoteManager.GetInstance().ConnectPublishServer();
    }

    /// <summary>
    /// When no public gate is registered, looks up the "Public" server entry and adds its address;
    /// otherwise only marks the gate lookup as successful.
    /// </summary>
    void testHttpGetServer()
    {
        if (ServerInfoManager.GetInstance().GetPublisGate()==null)
        {
            ServerInfo info;
            ServerInfoManager.GetInstance().GetServerInfo("Public", out info);
            ServerInfoManager.Instance.AddGate(info.Ip, info.Port);
        }
        else
        {
            ThirdPtfMgr.Instance.IsGetPublicGateSuc = true;
        }
    }

    /// <summary>
    /// Enqueues one LineData per word, copying the fields each ShowType uses, then one closing
    /// line: a decision for dialogues that continue, or a game-over line. The closing line reads
    /// m_currDialog, which is the same object as dialog because UpdateInfo passes m_currDialog.
    /// </summary>
    void produceLines(Dialogue dialog,int decideId)
    {
        if (dialog!=null)
        {

            foreach (Word word in dialog.WordsList)
            {
                LineData data = new LineData();
                data.decideid = decideId;
                data.name = word.name;

                if (word.ShowType == ShowType.Words)
                {
                    data.content = word.Content;
                    data.order = word.Order;
                    data.soundtype = word.SoundType;                 
                    data.type = LineType.word;
                    data.mutisound = word.SoundInfo;
                }
                else if (word.ShowType == ShowType.Head)
                {
                    data.content = word.Content;
                    data.order = word.Order;
                    data.soundtype = word.SoundType;
                    data.type = LineType.head;
                    data.info = word.Info;
                }
                else if (word.ShowType == ShowType.Feature)
                {
                    data.content = word.Content;
                    data.type = LineType.feature;
                }
                else if (word.ShowType == ShowType.effectone)
                {
                    data.soundtype = word.SoundType;
                    data.content = word.Content;
                    data.type = LineType.effectone;
                }
                else if (word.ShowType == ShowType.effecttwo)
                {
                    data.soundtype = word.SoundType;
                    data.content = word.Content;
                    data.type = LineType.effecttwo;
                }

                m_nextLinesQueue.Enqueue(data);
            }

            if (!m_currDialog.GameOver)
            {
                LineData data = new LineData();
                data.decideid = decideId;
                if (dialog.Type == DialogueType.Button)
                {
                    data.type = LineType.button;
                    ButtonDecide buttonDecide = dialog.Decide as ButtonDecide;
                    data.lefttext = buttonDecide.LeftButtonText;
                    data.righttext = buttonDecide.RightButtonText;
                }
                else if (dialog.Type == DialogueType.OneButton)
                {
                    data.type = LineType.onebutton;
                    ButtonDecide buttonDecide = dialog.Decide as ButtonDecide;
                    data.lefttext = buttonDecide.LeftButtonText;
                    data.righttext = buttonDecide.RightButtonText;
                }
                else if (dialog.Type == DialogueType.NotButton)
                {
                    data.type = LineType.wait;
                    NoButtonDecide noButtonDecide = m_currDialog.Decide as NoButtonDecide;
                    data.nextdialogid = noButtonDecide.NextDialogueId;
                    // WaittintTime is used as seconds by the wait branch of updateLine.
                    data.waittingtime = noButtonDecide.WaittintTime;
                }
                else if (dialog.Type == DialogueType.MapButton)
                {
                    // For map lines, decideid is the current dialogue id and is passed as
                    // currentid to MapPanel.
                    data.type = LineType.mapbutton;
                    MapButtonDecide buttonDecide = dialog.Decide as MapButtonDecide;
                    data.info = buttonDecide.name;
                    data.nextdialogid = buttonDecide.NextDialogueId;
                    data.mapposindex = buttonDecide.PositionIndex;
                }
                else if (dialog.Type == DialogueType.Animation)
                {
                    data.type = LineType.animation;
                    AnimationDecide buttonDecide = dialog.Decide as AnimationDecide;
                    data.info = buttonDecide.name;
                    data.nextdialogid = buttonDecide.NextDialogueId;
                    data.soundtype = buttonDecide.SoundType;
                }
                m_nextLinesQueue.Enqueue(data);
            }
            else
            {
                // A game-over line carries the over type, the dialogue to return to (backid) and
                // its text.
                LineData data = new LineData();
                data.decideid = decideId;
                data.type = LineType.gameover;
                data.gtype = dialog.GType;
                data.backid = dialog.BackId;
                data.gameovertext = dialog.GameOverText;

                m_nextLinesQueue.Enqueue(data);
            }

        }
    }

    /// <summary>
    /// Runs forever. When idle with lines queued, it keeps the screen awake, dequeues one line and
    /// starts updateLine. The else branch also runs while a line is still playing, so the saved
    /// timeout is restored during playback and NeverSleep is applied again only at the next
    /// dequeue.
    /// </summary>
    IEnumerator consumeLine()
    {
        while (true)
        {
            if (!m_updaterRunning && m_nextLinesQueue.Count > 0)
            {

                if (Screen.sleepTimeout != SleepTimeout.NeverSleep && m_nextLinesQueue.Count > 0)
                {
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                }

                // Set before the updater starts, because updateLine reads m_currLineData.
                m_currLineData = m_nextLinesQueue.Dequeue();
                m_lineUpdater = TaskManager.CreateTask(updateLine());
                m_lineUpdater.Start();
                m_updaterRunning = true;
            }
            else
            {
                if (Screen.sleepTimeout == SleepTimeout.NeverSleep)
                {
                    Screen.sleepTimeout = m_savedScreenTimeout;
                }

                yield return null;
            }
        }
    }



    /// <summary>
    /// Loads the animation object, which must have a child "Anima" with an Animation and a default
    /// clip. It parents the object here with a reset transform, plays sound and clip, waits the
    /// clip length, then hides and detaches it. OnUpdateLineFinished and UpdateInfo are reached
    /// only on the path where the object, its Animation and its clip all exist.
    /// </summary>
    IEnumerator PlayAnim(string name, int nextid, SoundType type)
    {
        GameObject obj = ResourseManager.Instance.LoadAnimObj(name);
        if (obj != null)
        {
            Animation anim = obj.transform.Find("Anima").GetComponent<Animation>();
            if (anim != null)
            {
                AnimationClip animclip = anim.clip;

                if (animclip != null)
                {
                    Transform t = obj.transform;
                    t.parent = gameObject.transform;

                    t.localPosition = Vector3.zero;
                    t.localRotation = Quaternion.identity;
                    t.localScale = Vector3.one;

                    obj.SetActive(true);
                    float flen = animclip.length;
                    ResourseManager.Instance.PlayAudioClipInfo(type.ToString());
                    anim.Play(animclip.name);

                    yield return new WaitForSeconds(flen);

                    obj.SetActive(false);

                    t.parent = null;

                    OnUpdateLineFinished(false);

                    // Recorded before UpdateInfo, which replaces m_currDialog with the next
                    // dialogue.
                    AddProgress(m_currDialog.Id, AddProgressType.Type_Auto, true);

                    //保存动画选择
                    UpdateInfo(nextid);
                }
            }
            // The loaded object is destroyed on every path where it was loaded.
            Destroy(obj);
        }

        yield return null;
    }


    /// <summary>
    /// Stops any running reveal or hide, then toggles by the button's current visibility.
    /// </summary>
    void OnClickLogo(GameObject obj)
    {
        StopCoroutine("openLogo");
        StopCoroutine("closeLogo");
        if (null != m_btnOpenWebSet)
        {
            if (m_btnOpenWebSet.activeSelf)
            {
                StartCoroutine("closeLogo");
            }
            else
            {
                StartCoroutine("openLogo");
            }
        }


    }
    void OnClickUrl(GameObject obj)
    {
        openLink();
    }

    /// <summary>
    /// Adds each drag step; OnLogoPress resets the sum on press and reads it on release.
    /// </summary>
    void OnDragEar(GameObject obj, Vector2 direct)
    {
        m_earDragDirect.x += direct.x;
        m_earDragDirect.y += direct.y;
    }

    /// <summary>
    /// A release after a rightward drag (positive x) hides the button, and one after a leftward
    /// drag reveals it. Zero x does nothing here; a plain tap is handled by OnClickLogo.
    /// </summary>
    void OnLogoPress(GameObject go, bool pressed)
    {
        if (pressed == false)
        {
            // act when end dragging
            StopCoroutine("openLogo");
            StopCoroutine("closeLogo");
            if (m_earDragDirect.x > 0)
            {
                StartCoroutine("closeLogo");
            }
            else if (m_earDragDirect.x < 0)
            {
                StartCoroutine("openLogo");
            }
        }
        else
        {
            m_earDragDirect.x = 0;
            m_earDragDirect.y = 0;
        }
    }

    /// <summary>
    /// Moves the view so the last item sits at the bottom: off = totalHeight - clipHeight + table y
    /// + 10. For example, 1500 - 900 + 0 + 10 = 610. Content that fits leaves the view unchanged.
    /// </summary>
    IEnumerator setView(float time)
    {
        GameCoreViewManager.Instance.UpdateItem();

        float totalHeight = GameTool.getItemHeight(m_dialogueMgr.DialogeBoxs, m_dialogueMgr.DialogeBoxs.Count);
        float clipHeight = m_Panel.GetViewSize().y;
        if (totalHeight > clipHeight)
        {
            float height = GameTool.getItemHeight(m_dialogueMgr.DialogeBoxs, m_dialogueMgr.DialogeBoxs.Count - m_showMaxCount + 1);

            float off = totalHeight - clipHeight + obj_DialogeRoot.transform.localPosition.y + 10;

            TweenPosition.Begin(m_Panel.gameObject, time, new Vector3(0, off, 0));

            // The panel is moved up and its clip offset down by the same amount, which keeps the
            // clip over the content; the offset is set at once while the tween moves the panel
            // over time.
            m_Panel.clipOffset = new Vector2(0, -off);

            yield return 0;
        }

    }

    /// <summary>
    /// When content overflows, it eases the panel toward the bottom each frame for waittime
    /// seconds, then waits any remaining time and runs act. With a frame delta of 0.016, each frame
    /// moves 3.2% of the remaining distance. Content that fits just waits waittime.
    /// </summary>
    IEnumerator setViewPlus(float duration, float waittime, System.Action act)
    {
        GameCoreViewManager.Instance.UpdateItem();
        float totalHeight = GameTool.getItemHeight(m_dialogueMgr.DialogeBoxs, m_dialogueMgr.DialogeBoxs.Count);
        float clipHeight = m_Panel.GetViewSize().y;

        float totaltime = 0;

        if (totalHeight > clipHeight)
        {
            // Uses a margin of 18 where setView uses 10.
            float off = totalHeight - clipHeight + obj_DialogeRoot.transform.localPosition.y + 18;

            float start_off = m_Panel.transform.localPosition.y;
            float dest_off = off;
            float distant = dest_off - start_off;

            float curr_off = start_off;

            float delta = 0;

            // The loop runs at least one frame even for a waittime of 0, since totaltime starts at
            // 0.
            while (totaltime <= waittime)
            {   
                delta = RealTime.deltaTime;
                
                totaltime += delta;

                float after = NGUIMath.Lerp(m_Panel.transform.localPosition.y, off, delta * 2);
               
                curr_off = after;

                m_Panel.transform.localPosition = new Vector3(0, curr_off, 0);

                m_Panel.clipOffset = new Vector2(0, -curr_off);

                

                yield return null;
            }

            Debug.Log("setViewPlus() " + curr_off + " dest = " + dest_off + " totaltime" + totaltime);
        }

        // After the scroll loop totaltime already exceeds waittime, so this waits 0; without
        // scrolling it waits the whole waittime.
        yield return new WaitForSeconds(Math.Max(waittime - totaltime, 0));

        if (act != null)
        {
            act();
        }

    }



    #region 加载游戏逻辑

    /// <summary>
    /// Switches the story to dialogue decideId: it picks pacing, loads the 1-based entry from
    /// InfoMgr.Dialogues, applies death state and branch filters, may reveal the web button, queues
    /// the dialogue's lines and refreshes the notification text. It does not start the consumer;
    /// startGame or OnDragEnded does.
    /// </summary>
    public void UpdateInfo(int decideId)
    {
        Debug.Log("-----------TurnToDialog " + decideId);
        ThirdPtfMgr.Instance.EventNotifyCustom("decideId:"+decideId);
        InfoMgr.Instance.SetPreffession(decideId);

        // The first call in a session that is not the first login uses zero scroll time and zero
        // spacing; every later call uses 0.5 s and the default spacing.
        if (m_isGameStart && !IsFirstLogion)
        {
            m_dialogueMoveUpDurationTime = 0f;
            m_spacingTime = 0;
            m_isGameStart = false;
        }
        else
        {
            m_isGameStart = false;
            m_dialogueMoveUpDurationTime = 0.5f;
            m_spacingTime = GlobalDefine.Dialogespacing_time;
        }

        // An id of 0 or beyond the dialogue count makes this indexer throw.
        m_currDialog = InfoMgr.Instance.Dialogues[decideId - 1];

        SetDeadInfo(m_currDialog);

        FilterContent(decideId);

        ShowUrlAnima(m_currDialog.burl);

        produceLines(m_currDialog, decideId);

        setTimerText(m_currDialog);
        SetNoti();
    }

    /// <summary>
    /// On a non-first launch, it shows the background immediately and resumes from the last
    /// progress entry. No entries starts at dialogue 1; a game-over entry restarts at its BackId;
    /// Button follows the saved side (1 left, 2 right); OneButton follows the left index; Animation
    /// and MapButton follow their next id. A first launch shows the cover panel instead.
    /// </summary>
    public IEnumerator loadGame()
    {
        if (!IsFirstLogion)    // 已经不是第一次加载游戏
        {
            TweenAlpha.Begin(backgroundobj, 0, 1);

            int count = ChapterMgr.Instance.ProgressCount;

            if (count <= 0)
            {
                startGame(1);
                
            }
            else
            {
                Progress progres = ChapterMgr.Instance.GetProgressByIndex(count);

                int diaindex = progres.DecideId;

                int choosindex = progres.SelectButton;

                Dialogue _dialogue = m_dialogueMgr.GetDecide(diaindex);

                if (_dialogue != null)
                {
                    if (_dialogue.GameOver)
                    {
                        startGame(_dialogue.BackId);
                    }
                    else
                    {
                        if (_dialogue.Type == DialogueType.Button)
                        {
                            ButtonDecide bd = _dialogue.Decide as ButtonDecide;

                            if (bd != null)
                            {
                                if (choosindex == 2)
                                {
                                    startGame(bd.RightIndex);
                                }
                                else if (choosindex == 1)
                                {
                                    startGame(bd.LeftIndex);
                                }
                            }
                        }
                        else if (_dialogue.Type == DialogueType.OneButton)
                        {
                            ButtonDecide bd = _dialogue.Decide as ButtonDecide;

                            if (bd != null)
                            {
                                startGame(bd.LeftIndex);
                            }
                        }
                        else if (_dialogue.Type == DialogueType.Animation)
                        {
                            AnimationDecide bd = _dialogue.Decide as AnimationDecide;

                            if (bd != null)
                            {
                                startGame(bd.NextDialogueId);
                            }
                        }
                        else if (_dialogue.Type == DialogueType.MapButton)
                        {
                            MapButtonDecide bd = _dialogue.Decide as MapButtonDecide;

                            if (bd != null)
                            {
                                startGame(bd.NextDialogueId);
                            }
                        }
                    }
                }
            }
            // Waits 1 s after starting, then ends.
            yield return new WaitForSeconds(1);
        }
        else        //游戏第一次加载
        {
            //显示封面
            CoverPanel.Instance.ShowPanel();
        }
    }

    /// <summary>
    /// Clears the first-login flag, fades the background in over 2 s, then starts the story at
    /// dialogue 1.
    /// </summary>
    public IEnumerator FirstPlayGame()
    {
        SystemConfigManager.Instance.SetFirstLogin(false);
        TweenAlpha.Begin(backgroundobj, 2f, 1);
        yield return new WaitForSeconds(2f);
        //首次加载游戏 进入剧情加载
        startGame(1);
    }

    /// <summary>
    /// Started by name, so it can also be stopped by name.
    /// </summary>
    public void Show()
    {
        StartCoroutine("FirstPlayGame");
    }

    /// <summary>
    /// Plays only when music is enabled in settings and nothing is already playing. The clip
    /// depends on the chapter; other chapters keep whatever clip is set.
    /// </summary>
    public void PlayBgMusic()
    {
        if (SystemConfigManager.Instance.GetMusic() && !m_audioSource.isPlaying)
        {
            SystemConfigManager.ConfigChapter chapter =  SystemConfigManager.Instance.GetChapter();
            if (chapter == SystemConfigManager.ConfigChapter.Chapter_One)
            {
                m_audioSource.clip = ResourseManager.Instance.GetAudioClip("backSound");
            } else if (chapter == SystemConfigManager.ConfigChapter.Chapter_Two)
            {
                m_audioSource.clip = ResourseManager.Instance.GetAudioClip("backSound2");
            }
            m_audioSource.loop = true;
            m_audioSource.enabled = true;
            m_audioSource.mute = false;
            m_audioSource.Play();
        }

    }

    

    /// <summary>
    /// Exposes the background-music source.
    /// </summary>
    public AudioSource getAudioSrc()
    {
        return m_audioSource;
    }

    //跳转到存储点
    public void gotoBookMark(int markIndex)
    {
        // Stops line flow and jumps the view so it starts at the height of the markIndex - 1 boxes
        // before the bookmark. Flow resumes only when a drag ends near the bottom.
        m_lineConsumer.Stop();
        m_lineUpdater.Stop();

        float height = GameTool.getItemHeight(m_dialogueMgr.DialogeBoxs, markIndex - 1);
        m_Panel.transform.localPosition = new Vector3(0, height, 0);
        m_Panel.clipOffset = new Vector2(0, -height);
    }


    /// <summary>
    /// Returns null for indexes at or beyond the box count.
    /// </summary>
    public DialogueBox GetDialogbox(int index)
    {
        if (index < m_dialogueMgr.DialogeBoxs.Count)
        {
            return m_dialogueMgr.DialogeBoxs[index];
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// Records the choice in ChapterMgr and, by default, also saves the dialogue lines.
    /// </summary>
    public void AddProgress(int currentid, int select, bool bSaveLine = true)
    {
        ChapterMgr.Instance.AddProgress(currentid, select);

        if (bSaveLine)
        {
            DynamicDialogBoxManager.Instance.SaveLineDatas();
        }
    }

    /// <summary>
    /// Saves chapter progress and, by default, the dialogue lines.
    /// </summary>
    public void SaveProgress(bool bSaveLine = true)
    {
        ChapterMgr.Instance.SaveProgress();

        if (bSaveLine)
        {
            DynamicDialogBoxManager.Instance.SaveLineDatas();
        }
    }

    /// <summary>
    /// Callback from the death panel: it shows the background panel again, mutes music only when
    /// the music setting is off, and continues at dialogue index.
    /// </summary>
    public void DeadBackDecide(int dialogid, int index)
    {
        SetPanelBmg(true);
        BmgState(!SystemConfigManager.Instance.GetMusic());
        UpdateInfo(index);
    }

    /// <summary>
    /// Marks the chosen button and records progress under the current dialogue before UpdateInfo
    /// replaces m_currDialog with the next one.
    /// </summary>
    public void Decided(int nextid,int select)
    {
        DynamicDialogBoxManager.Instance.UpdataButtonSelect(select);
        AddProgress(m_currDialog.Id, select, true);
        UpdateInfo(nextid);
    }

    /// <summary>
    /// true mutes the music and false unmutes it; the source keeps playing either way.
    /// </summary>
    public void BmgState(bool b)
    {
        if (m_audioSource)
        {
            m_audioSource.mute = b;
        }
    }

    /// <summary>
    /// Shows the background panel at full alpha or hides it at 0.
    /// </summary>
    public void SetPanelBmg(bool bshow)
    {
        if (m_BmgUIPanel != null)
        {
            m_BmgUIPanel.alpha = bshow ? 1 : 0;
        }
    }

    /// <summary>
    /// 重新开始游戏 重新开始游戏，需要重置游戏数据
    /// </summary>
    public void GameReStart()
    {
        BottomSetting.Instance.IsEnterQuick = false;
        GameTool.ResetGame();
        SystemConfigManager.Instance.ResetConfig();
        GameCoreViewManager.Instance.Clear();
        Restart();

    }
    /// <summary>
    /// 加载本地存储点的数据重置游戏
    /// </summary>
    public void GameRestartByMemory()
    {
        GameCoreViewManager.Instance.Clear();
        Restart();
    }

    /// <summary>
    /// One flag drives both the bottom-panel button and scroll dragging.
    /// </summary>
    public void ChangeDeadInfo(bool b)
    {
        m_btnOpenBottomPanel.SetActive(b);
        ChangeDragState(b);
    }

    /// <summary>
    /// Enabling also re-attaches the drag callbacks, so drag pausing and resuming work again.
    /// </summary>
    public void ChangeDragState(bool bdrag)
    {
        if (bdrag)
        {
            m_scrollView.enabled = true;
            m_scrollView.onDragBegan = OnDragBegan;
            m_scrollView.onDragEnded = OnDragEnded;
        }
        else
        {
            m_scrollView.enabled = false;
            m_scrollView.onDragBegan = null;
            m_scrollView.onDragEnded = null;
        }
    }

    /// <summary>
    /// Shows the bookmark-limit message through MessageBoxPanel, not through m_BubbleLabel.
    /// </summary>
    public void ShowBubbleLabel()
    {
        MessageBoxPanel.Instance.SetMessageBoxInfo("书签已达到上限");
    }

    /// <summary>
    /// obj_DialogeRoot is the item table inside the scroll view.
    /// </summary>
    public void ShowGameCore(bool bshow)
    {
        obj_DialogeRoot.gameObject.SetActive(bshow);
    }

    /// <summary>
    /// Sets the chapter heading; other chapters leave the label unchanged.
    /// </summary>
    public void ShowTitle()
    {
        //第一章：纷争之始
        //第二章：逝者之灰

        SystemConfigManager.ConfigChapter chapter = SystemConfigManager.Instance.GetChapter();
        if (chapter == SystemConfigManager.ConfigChapter.Chapter_One)
        {
            m_TitleLabel.text = "第一章：纷争之始";
        }
        else if (chapter == SystemConfigManager.ConfigChapter.Chapter_Two)
        {
            m_TitleLabel.text = "第二章：逝者之灰";
        }

    }


    #endregion

    #region filter content
    /// <summary>
    /// Chapter one only. It reads the saved choice from ChooseLiulang first and falls back to
    /// ChooseAnying; SelectButton 1 sets IsPrefession. When either choice exists, it rewrites the
    /// branch targets of the four filtered dialogues.
    /// </summary>
    private void InitFilterData()
    {
        if (!SystemConfigManager.Instance.IsChapterOne())
        {
            return;
        }

        Progress choose_one = ChapterMgr.Instance.GetProgressById(FilterDialogue.ChooseLiulang);    //职业
        Progress choose_two = ChapterMgr.Instance.GetProgressById(FilterDialogue.ChooseAnying);    //转化

        if (choose_one != null)
        {
            InfoMgr.Instance.IsPrefession = choose_one.SelectButton == 1;
            InfoMgr.Instance.IsChoosePrefession = true;
        }
        else if (choose_two != null)
        {
            InfoMgr.Instance.IsPrefession = choose_two.SelectButton == 1;
            InfoMgr.Instance.IsChoosePrefession = true;
        }
        else
        {
            InfoMgr.Instance.IsChoosePrefession = false;
        }

        if (InfoMgr.Instance.IsChoosePrefession)
        {
            FilterChoose_One(FilterDialogue.DialogeOne);
            FilterChoose_One(FilterDialogue.DialogeTwo);
            FilterChoose_Two(FilterDialogue.DialogeThree);
            FilterChoose_Two(FilterDialogue.DialogeFour);
        }
    }

    /// <summary>
    /// Reapplies the same rewrites while IsChoosePrefession is true, then clears it, so they run at
    /// most once until it is set again.
    /// </summary>
    private void FilterContent(int index)
    {
        if (!InfoMgr.Instance.IsChoosePrefession)
        {
            return;
        }

        FilterChoose_One(FilterDialogue.DialogeOne);
        FilterChoose_One(FilterDialogue.DialogeTwo);
        FilterChoose_Two(FilterDialogue.DialogeThree);
        FilterChoose_Two(FilterDialogue.DialogeFour);
        InfoMgr.Instance.IsChoosePrefession = false;
    }

    /// <summary>
    /// Looks up the 1-based dialogue and, when its decide is a ButtonDecide, points both buttons at
    /// the Liulang or Anying OT targets depending on IsPrefession. Other decide types are left
    /// alone.
    /// </summary>
    private void FilterChoose_One(int index)
    {
        Dialogue dialogue = InfoMgr.Instance.Dialogues[index - 1];
        if (dialogue == null)
        {
            return;
        }
        ButtonDecide btnDecide = dialogue.Decide as ButtonDecide;
        if (btnDecide != null)
        {
            if (InfoMgr.Instance.IsPrefession)
            {
                btnDecide.LeftIndex = FilterDialogue.Dialoge_OT_Liulang_1;
                btnDecide.RightIndex = FilterDialogue.Dialoge_OT_Liulang_2;
            }
            else
            {
                btnDecide.LeftIndex = FilterDialogue.Dialoge_OT_Anying_1;
                btnDecide.RightIndex = FilterDialogue.Dialoge_OT_Anying_2;
            }
        }
    }

    /// <summary>
    /// Same as FilterChoose_One, but with the TF target ids.
    /// </summary>
    private void FilterChoose_Two(int index)
    {
        Dialogue dialogue = InfoMgr.Instance.Dialogues[index - 1];
        if (dialogue == null)
        {
            return;
        }
        ButtonDecide btnDecide = dialogue.Decide as ButtonDecide;
        if (btnDecide != null)
        {
            if (InfoMgr.Instance.IsPrefession)
            {
                btnDecide.LeftIndex = FilterDialogue.Dialoge_TF_Liulang_1;
                btnDecide.RightIndex = FilterDialogue.Dialoge_TF_Liulang_2;
            }
            else
            {
                btnDecide.LeftIndex = FilterDialogue.Dialoge_TF_Anying_1;
                btnDecide.RightIndex = FilterDialogue.Dialoge_TF_Anying_2;
            }
           
        }
    }
    #endregion

    /// <summary>
    /// Returns the instance set in Awake, or null before any Awake.
    /// </summary>
    public static GameMgr GetInstance()
    {
        return m_gamemgr;
    }

    /// <summary>
    /// Reads the first-login flag from SystemConfigManager on each access, so it reflects
    /// SetFirstLogin immediately.
    /// </summary>
    private bool IsFirstLogion
    {
        get
        {
            return SystemConfigManager.Instance.GetFirstLogin();
        }
    }

    #endregion
}
