/*
 * Confirm dialog for switching chapters. ShowByType sets the prompt and remembers which chapter it
 * asks about. Yes sets that chapter and restarts the game; no only hides the panel.
 */
using Assets.Scripts_Chapter_One.Data.Info.Info;
using UnityEngine;

public class MakeSurePanel : BasePanel 
{
    public static MakeSurePanel Instance { get; set; }
    /// <summary>
    /// true means chapter one and false means chapter two; On_ClickSure reads it.
    /// </summary>
    public bool bChpaterOne { get; set; }
    private UILabel label;

    protected override void Awake()
    {
        Instance = this;
        this.SetPanel(this.gameObject);
        label = GetObj("introduce/WordOne").GetComponent<UILabel>();
        UIEventListener.Get(GetObj("yes")).onClick = On_ClickSure;
        UIEventListener.Get(GetObj("no")).onClick = On_ClickCancle;
    }

    void On_ClickSure(GameObject go)
    {
        if (bChpaterOne)
        {
            SystemConfigManager.Instance.SetChapter(SystemConfigManager.ConfigChapter.Chapter_One);
            GameMgr.GetInstance().GameReStart();
        }
        else
        {
            SystemConfigManager.Instance.SetChapter(SystemConfigManager.ConfigChapter.Chapter_Two);
            GameMgr.GetInstance().GameReStart();
        }
    }

    void On_ClickCancle(GameObject go)
    {
        HidePanel();
    }

    public void ShowByType(bool bone)
    {
        if (bone)
        {
            label.text="是否要跳转到第一章";
        }
        else
        {
           label.text="是否要跳转到第二章";
        }
        // Stored together with the prompt, so On_ClickSure acts on the chapter the shown text
        // asked about.
        bChpaterOne = bone;
        transform.localPosition = Vector3.zero;
        base.ShowPanel();
    }

}
