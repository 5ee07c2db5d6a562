/*
 * Asks about a restart: the gameover button calls GameMgr's GameReStart, and the up button plays a
 * confirm sound and hides the panel.
 */
using UnityEngine;

/// <summary>
/// 重新开始
/// </summary>
public class RestartPanel : BasePanel 
{
    public static RestartPanel Instance { get; set; }
    
    protected override void Awake()
    {
        Instance = this;
        SetPanel(gameObject);
        UIEventListener.Get(GetObj("gameover")).onClick = OnYes;
        UIEventListener.Get(GetObj("up")).onClick = OnNo;
    }

    void OnYes(GameObject obj)
    {
        GameMgr.GetInstance().GameReStart();
    }
    void OnNo(GameObject obj)
    {
        cybeZo.TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        HidePanel();
    }

    /// <summary>
    /// Declared without override, so it centres and activates the panel without calling
    /// base.ShowPanel.
    /// </summary>
    public void ShowPanel()
    {
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
    }
}
