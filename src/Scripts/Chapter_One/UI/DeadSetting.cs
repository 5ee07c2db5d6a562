/*
 * Shows the death panel: DeadPanelShow stores the current and next dialogue ids and fades the
 * panel in, and its comeback button hands both ids to GameMgr and hides it. Awake hides the panel
 * at start.
 */
using System;
using UnityEngine;
using cybeZo;

public class DeadSetting : BasePanel
{

    public int CurrentDialogueId { get; set; }
    public int NextDialogueId { get; set; }
    public static DeadSetting Instance { get; set; }
    
    protected override void Awake()
    {
        Instance = this;
        SetPanel(gameObject);
        UIEventListener.Get(GetObj("comeback")).onClick = this.OnClickBack;

        HidePanel();
    }

    void OnClickBack(GameObject obj)
    {
        TSingleton<ResourseManager>.Instance.PlayAudioClipSure();
        // Records automatic progress for the current dialogue before GameMgr decides where play
        // resumes.
        GameMgr.GetInstance().AddProgress(CurrentDialogueId, AddProgressType.Type_Auto, true);
        GameMgr.GetInstance().DeadBackDecide(CurrentDialogueId, NextDialogueId);
        HidePanel();
    }
    public void SetShow()
    {
        gameObject.transform.localPosition = Vector3.zero;
        // A zero-duration tween sets alpha to 0 at once, and the second one fades it to 1 over one
        // second.
        TweenAlpha.Begin(gameObject, 0, 0);
        TweenAlpha.Begin(gameObject, 1, 1);

        ShowPanel();
    }
    public void DeadPanelShow(int dialogid,int index,Action<int, int> act)
    {
        CurrentDialogueId = dialogid;
        NextDialogueId = index;

        SetShow();
    }
}
