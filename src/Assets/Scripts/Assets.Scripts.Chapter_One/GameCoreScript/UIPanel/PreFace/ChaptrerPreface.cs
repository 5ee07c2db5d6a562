/*
 * Plays a chapter preface. ShowAnima moves the panel on screen and starts the showAnima coroutine,
 * which starts a sound effect and then plays four named clips on the Anima child, one after
 * another, waiting for each clip's length. After that it starts the background music and the
 * ShowWords coroutine. ShowWords fades each entry of ListWords in and then out, and finally hides
 * the panel and calls GameMgr's Show. The pass button stops both coroutines by name, silences the
 * sound and jumps straight to that same ending. Hiding parks the panel at LocalPos, a distant
 * point set in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ChaptrerPreface : BasePanel 
{
    /// <summary>
    /// Set in Awake to the instance that woke last; CoverPanel opens this panel through it.
    /// </summary>
    public static ChaptrerPreface Instance { get; set; }
    private Animation anima;
    public List<GameObject> ListWords;
    /// <summary>
    /// Holds the source returned by PrefacePanel.PlayClipAtPoint so that OnClickPass can silence
    /// it; it stays null until showAnima runs, and StopSoundEffect returns early on null.
    /// </summary>
    private AudioSource mAudioSource = null;
    /// <summary>
    /// Spot that HidePanel moves the panel to; it keeps the default zero vector until Start runs.
    /// </summary>
    private Vector3 LocalPos
    {
        get;
        set;
    }
    protected override void Awake()
    {
        Instance = this;
        SetPanel(gameObject);
        anima = GetObj("Anima").GetComponent<Animation>();
        UIEventListener.Get(transform.Find("PassBtn").gameObject).onClick = OnClickPass;
        Debug.Log("ChapterPreface.Awake() " + transform.Find("PassBtn").gameObject);
    }

    protected override void Start()
    {
        // (-3000, -3000) with z of zero, far from the origin where ShowPanel places the panel.
        LocalPos = new Vector3(-3000, -3000);
    }
    IEnumerator showAnima()
    {
        // The clip is looked up by the enum member's name, so Sound101 becomes the key "Sound101".
        mAudioSource = PrefacePanel.PlayClipAtPoint(cybeZo.TSingleton<ResourseManager>.Instance.GetAudioClip(SoundType.Sound101.ToString()), Vector3.zero);
        if (anima != null && anima["StoryOneAnimation"] != null)
        {
            anima.Play("StoryOneAnimation");
        }
        // Waiting the full clip length before starting the next one makes the four clips play back
        // to back, so the total wait is the sum of the four lengths.
        yield return new WaitForSeconds(anima["StoryOneAnimation"].length);

        if (anima != null && anima["StoryTwoAnimation"] != null)
        {
            anima.Play("StoryTwoAnimation");
        }
        yield return new WaitForSeconds(anima["StoryTwoAnimation"].length);

        if (anima != null && anima["StoryThreeAnimation"] != null)
        {
            anima.Play("StoryThreeAnimation");
        }
        yield return new WaitForSeconds(anima["StoryThreeAnimation"].length);

        if (anima != null && anima["StoryFourAnimation"] != null)
        {
            anima.Play("StoryFourAnimation");
        }
        yield return new WaitForSeconds(anima["StoryFourAnimation"].length);

        // Background music starts only after all four clip waits have passed.
        GameMgr.GetInstance().PlayBgMusic();
        // Started by string name so that StopCoroutine("ShowWords") in OnClickPass can stop it.
        StartCoroutine("ShowWords");
        yield return null;
    }
    /// <summary>
    /// Plays one named clip and waits for its length, the same step that each block of showAnima
    /// repeats inline.
    /// </summary>
    private IEnumerator AnimaByName(string str)
    {
        if (anima != null && anima[str] != null)
        {
            anima.Play(str);
        }
        yield return new WaitForSeconds(anima[str].length);
    }
    private IEnumerator ShowWords()
    {
        foreach (GameObject go in ListWords)
        {
            // Fades each word to full alpha over one second, then waits three seconds before the
            // next one; with four words this phase takes 12 seconds.
            TweenAlpha.Begin(go, 1.0f, 1.0f);
            yield return new WaitForSeconds(3.0f);
        }
        yield return new WaitForSeconds(3.0f);
        foreach (GameObject go in ListWords)
        {
            // Fade-outs start 0.2 s apart, so they overlap: with four words the last one begins
            // 0.6 s after the first.
            TweenAlpha.Begin(go, 1.0f, 0.0f);
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(1.5f);
        HidePanel();
        GameMgr.GetInstance().Show();
    }
    void OnClickPass(GameObject obj)
    {
        Debug.Log("ChapterPreface.OnClickPass");
        // Stopping by name matches the string form used to start both coroutines; stopping both
        // covers a press during either phase.
        StopCoroutine("showAnima");
        StopCoroutine("ShowWords");
        PrefacePanel.StopSoundEffect(mAudioSource);
        HidePanel();
        GameMgr.GetInstance().Show();
    }
    public override void HidePanel()
    {
        // The hide position is applied before base.HidePanel runs.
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
        // The panel is placed at the origin before the clip sequence begins.
        ShowPanel();
        StartCoroutine("showAnima");
    }
}
