/*
 * Plays the first chapter's preface and supplies the one-shot sound helpers that ChaptrerPreface
 * also uses. ShowAnima shows the panel and starts showType by name. showType plays the LoginPanel
 * child's default animation and an opening sound, waits for the sound's length, hides the
 * animation object and starts the background music. It then fades each of PrefaceGameLists in and
 * out before hiding the panel and calling GameMgr's Show. Both pass buttons go to OnClickPass,
 * which stops showType, silences the opening sound and ends the same way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
//前缀界面

public class PrefacePanel : BasePanel 
{
    private List<string> prefaceList;
    private List<string> prfaceList1;
    public static PrefacePanel Instance { get; set; }

    AudioSource mAudioSource = null;
    private Vector3 LocalPos
    {
        get;
        set;
    }
    public List<GameObject> PrefaceGameLists;
    private Animation anima;
    protected override void Awake()
    {
        Instance = this;
        SetPanel(gameObject);
        anima = transform.Find("LoginPanel").GetComponent<Animation>();
        // The pass buttons under Grid and inside the LoginPanel child share one handler.
        UIEventListener.Get(transform.Find("Grid/PassBtn").gameObject).onClick = OnClickPass;
        UIEventListener.Get(transform.Find("LoginPanel/PassBtn").gameObject).onClick = OnClickPass;
        Debug.Log("PrefacePanel.Awake() " + transform.Find("Grid/PassBtn").gameObject);
    }

    protected override void Start()
    {
        // Captured in Start, after Awake, so HidePanel returns the panel to the position it had in
        // the scene at startup.
        LocalPos = transform.localPosition;
    }
    private void PlayAllSounds()
    {
        cybeZo.TSingleton<ResourseManager>.Instance.PlayPrePanelSound();
    }
    private System.Collections.IEnumerator showType()
    {
		ShowPanel();
        anima.Play();
        //播放游戏开幕战士的声音
        mAudioSource = PlayClipAtPoint(cybeZo.TSingleton<ResourseManager>.Instance.GetAudioClip(SoundType.Sound47.ToString()), Vector3.zero);
        //开幕战士的片长

        anima.gameObject.SetActive(true);
        // Waits for the opening sound's length, not the animation's, so the animation object stays
        // active for as long as the sound plays.
        yield return new WaitForSeconds(cybeZo.TSingleton<ResourseManager>.Instance.GetAudioClip(SoundType.Sound47.ToString()).length);
        anima.gameObject.SetActive(false) ;
        GameMgr.GetInstance().PlayBgMusic();
        foreach (GameObject go in PrefaceGameLists)
        {
            TweenAlpha.Begin(go, 1.0f, 1.0f);
            // Each item fades in over one second, three seconds apart; fade-outs below start 0.2 s
            // apart and overlap.
            yield return new WaitForSeconds(3.0f);
        }
        yield return new WaitForSeconds(3.0f);
        foreach (GameObject go in PrefaceGameLists)
        {
            TweenAlpha.Begin(go, 1.0f, 0.0f);
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(1.5f);
        HidePanel();
        GameMgr.GetInstance().Show();
    }


    public override void HidePanel()
    {
        transform.localPosition = LocalPos;
        base.HidePanel();
    }
    public override void ShowPanel()
    {
        gameObject.transform.localPosition = Vector3.zero;
        base.ShowPanel();
    }
    public void ShowAnima()
    {
		ShowPanel();
        StartCoroutine("showType");
    }

    void OnClickPass(GameObject obj)
    {
        Debug.Log("PrefacePanel.OnClickPass");
        // A string stop works here only because ShowAnima started showType by its name.
        StopCoroutine("showType");
        StopSoundEffect(mAudioSource);
        HidePanel();
        GameMgr.GetInstance().Show();
    }

    /// <summary>
    /// Returns the created source so callers can stop it. The temporary object is destroyed after
    /// clip.length times Time.timeScale, with any scale below 0.01 treated as 0.01; a 4 s clip
    /// gives 4 at scale 1, 8 at scale 2 and 0.04 at scale 0.
    /// </summary>
    public static AudioSource PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1.0f)
    {
        GameObject go = new GameObject("One shot audio");
        go.transform.position = position;
        AudioSource source = (AudioSource)go.AddComponent(typeof(AudioSource));
        source.clip = clip;
        source.volume = volume;
        source.Play();
        UnityEngine.Object.Destroy(go,clip.length * ((Time.timeScale < 0.01f) ? 0.01f : Time.timeScale));
        return source;
    }

    /// <summary>
    /// Disables the source rather than destroying it; null is ignored, and a disabled source is
    /// left as it is. The object is still removed by the delayed Destroy from PlayClipAtPoint.
    /// </summary>
    public static void StopSoundEffect(AudioSource audio)
    {
        if(audio == null)
        {
            return;
        }
        if (audio.enabled)
        {
            audio.enabled = false;
        }
    }
}
