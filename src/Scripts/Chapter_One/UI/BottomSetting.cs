/*
 * Runs the in-game settings menu. Awake finds the buttons and connects their click handlers.
 * ShowPanel reads SystemConfigManager to set each button's look, slides the menu to x 0 and plays
 * its opening animation. HidePanel plays the closing animation and then deactivates the menu.
 * Navigation buttons open another panel through its singleton and close this one, while the sound,
 * music and quick-read buttons flip a stored setting and restyle their button to match.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts_Chapter_One.Data.Info.Info;
using cybeZo;

public class BottomSetting : BasePanel
{
    public static BottomSetting Instance { get; set; }
    /// <summary>
    /// Quick-read button: hidden until chapter one is done, and gray while quick reading is on.
    /// </summary>
    private GameObject btnQuick;
    private UISprite btnSound;
    private UILabel labSound;
    private UISprite btnMusic;
    private UILabel labMusic;

    private Animation anima;

    protected override void Awake()
    {
        Instance = this;
        SetPanel(gameObject);
        btnQuick = GetObj("quickBtn");
        btnSound = transform.Find("soundBtn").GetComponent<UISprite>();
        labSound = transform.Find("soundBtn/Label").GetComponent<UILabel>();
        btnMusic = transform.Find("musicBtn").GetComponent<UISprite>();
        labMusic = transform.Find("musicBtn/Label").GetComponent<UILabel>();
        anima = transform.gameObject.GetComponent<Animation>();

        UIEventListener.Get(this.GetObj("bookmarkBtn")).onClick = this.OnClick_Mark;
        UIEventListener.Get(this.GetObj("musicBtn")).onClick = this.OnClick_Music;
        UIEventListener.Get(this.GetObj("soundBtn")).onClick = this.OnClick_Sound;
        UIEventListener.Get(this.GetObj("closeBtn")).onClick = this.ClosePanel;
        UIEventListener.Get(this.GetObj("restartBtn")).onClick = this.OnClick_Restart;
        UIEventListener.Get(this.GetObj("quickBtn")).onClick = this.OnClick_Quick;
        UIEventListener.Get(this.GetObj("scoreBtn")).onClick = this.OnClick_Score;
        UIEventListener.Get(this.GetObj("contentBtn")).onClick = this.OnClick_List;
        UIEventListener.Get(this.GetObj("saveBtn")).onClick = this.OnClick_Save;
    }
    void ClosePanel(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipClose();
        HidePanel();
    }

    IEnumerator HidePanelAnim()
    {
        if (anima != null && anima["SettingbackAnimation"] != null)
        {
            anima.Play("SettingbackAnimation");
        }
        // Waits a fixed 0.3 seconds for the closing animation, then deactivates the panel.
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Every navigation handler follows the same pattern: play the confirm sound, show the target
    /// panel through its singleton, then hide this menu.
    /// </summary>
    private void OnClick_List(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        ListPanel.Instance.ShowPanel();
        HidePanel();
    }

    private void OnClick_Save(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        SaveLoadPanel.Instance.ShowPanel();
        HidePanel();
    }

    private void OnClick_Score(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        // Opens an external link held by ResourseManager, and the menu stays open.
        Application.OpenURL(TSingleton<ResourseManager>.Instance.UrlStoryline);
    }

    private void OnClick_Restart(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        RestartPanel.Instance.ShowPanel();
        HidePanel();
    }

    private void OnClick_Mark(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        BookMarkPanel.Instance.ShowPanel();
        HidePanel();
    }

    private void OnClick_Sound(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        // Reads the stored sound flag, shows the flipped state on the button, then stores the
        // flipped value.
        bool isOpen = TSingleton<SystemConfigManager>.Instance.GetSound();
        SoundState(!isOpen);

        TSingleton<SystemConfigManager>.Instance.SetSound(!isOpen);
    }

    private void OnClick_Music(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        bool isOpen = TSingleton<SystemConfigManager>.Instance.GetMusic();
        MusicState(!isOpen);

        GameMgr.GetInstance().BmgState(isOpen);
        TSingleton<SystemConfigManager>.Instance.SetMusic(!isOpen);
    }

    private void OnClick_Quick(GameObject obj)
    {
        // Quick reading is turned off right here, while turning it on goes through QuickPanel; the
        // menu hides in both cases.
        if (TSingleton<SystemConfigManager>.Instance.GetQuickRead())
        {
            EnterQuickState(false);
            TSingleton<SystemConfigManager>.Instance.SetQuickRead(false);
        }
        else
        {
            TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
            QuickPanel.Instance.ShowPanel();
        }
        HidePanel();
    }

    private void OnClick_AddProgress(GameObject obj)
    {
        AddProgressMessageBoxPanel.Instance.ShowPanel();
        HidePanel();
    }

    /// <summary>
    /// Turns quick reading on by graying the quick button and storing the flag.
    /// </summary>
    public void ClickQuick()
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();

        EnterQuickState(true);
        TSingleton<SystemConfigManager>.Instance.SetQuickRead(true);
    }

    /// <summary>
    /// true means the effect is on, shown by the first text and a white button; false shows the
    /// other text and a gray button. MusicState works the same way.
    /// </summary>
    void SoundState(bool b)
    {
        if (b)
        {
            labSound.text = "关闭音效";
            btnSound.color = Color.white;
        }
        else
        {
            labSound.text = "开启音效";
            btnSound.color = Color.gray;
        }
    }

    void MusicState(bool b)
    {
        if (b)
        {
            labMusic.text = "关闭音乐";
            btnMusic.color = Color.white;
        }
        else
        {
            labMusic.text = "开启音乐";
            btnMusic.color = Color.gray;
        }
    }

    /// <summary>
    /// Colors run opposite to the sound and music buttons: gray here means quick reading is on.
    /// </summary>
    void EnterQuickState(bool b)
    {
        if (b)
        {
            btnQuick.GetComponent<UIWidget>().color = Color.gray;
        }
        else
        {
            btnQuick.GetComponent<UIWidget>().color = Color.white;
        }
    }

    void InitBtnState()
    {
        // The quick button is shown only after chapter one is done; before that its color is reset
        // to white whatever the stored flag says.
        SetQuickButtonState(TSingleton<SystemConfigManager>.GetInstance().IsChapterDone(SystemConfigManager.ConfigChapter.Chapter_One));// 通关了一个章节之后才出现

        if(TSingleton<SystemConfigManager>.GetInstance().IsChapterDone(SystemConfigManager.ConfigChapter.Chapter_One))
        {
            EnterQuickState(TSingleton<SystemConfigManager>.GetInstance().GetQuickRead());
        }
        else
        {
            EnterQuickState(false);
        }
        
        SoundState(TSingleton<SystemConfigManager>.GetInstance().GetSound());
        MusicState(TSingleton<SystemConfigManager>.GetInstance().GetMusic());
    }

    void SetQuickBtn(bool bshow)
    {
        if (btnQuick == null)
        {
            return;
        }
        btnQuick.SetActive(bshow);
    }
    void SetQuickButtonState(bool b)
    {
        if (btnQuick == null)
        {
            return;
        }
        btnQuick.SetActive(b);
    }

    public override void HidePanel()
    {
        StartCoroutine(HidePanelAnim());
    }

    public override void ShowPanel()
    {
        // Button states are refreshed from SystemConfigManager every time the menu opens, and only
        // x is reset, so y and z are kept.
        InitBtnState();

        Vector3 pos = gameObject.transform.localPosition;
        gameObject.transform.localPosition = new Vector3(0, pos.y, pos.z);
        gameObject.SetActive(true);
        if (anima != null && anima["SettingAnimation"] != null)
        {
            anima.Play("SettingAnimation");
        }
    }

    /// <summary>
    /// Reads and writes SystemConfigManager directly with no local copy; setting it doesn't recolor
    /// the button.
    /// </summary>
    public bool IsEnterQuick
    {
        get
        {
            return TSingleton<SystemConfigManager>.Instance.GetQuickRead();
        }
        set
        {
            TSingleton<SystemConfigManager>.Instance.SetQuickRead(value);
        }
    }
}
