/*
 * Yes/no dialog. Yes plays the confirm sound, calls BottomSetting.Instance.ClickQuick and hides;
 * no plays the sound and hides. ShowPanel moves the panel to the origin first.
 */
using UnityEngine;

public class QuickPanel : BasePanel 
{
    public static QuickPanel Instance { get; set; }
    protected override void Awake()
    {
        Instance = this;
        SetPanel(gameObject);
        UIEventListener.Get(GetObj("gameover")).onClick = OnYes;
        UIEventListener.Get(GetObj("up")).onClick = OnNo;
    }

    void OnYes(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();
        BottomSetting.Instance.ClickQuick();
        HidePanel(); 
    }

    void OnNo(GameObject obj)
    {
        ResourseManager.Instance.PlayAudioClipSure();
        HidePanel();
    }

    public void ShowPanel()
    {
        transform.localPosition = Vector3.zero;
        base.ShowPanel();
    }
}
