/*
 * Runs the cover screen. ShowPanel centres the panel, plays a sound and the startAnimation clip,
 * and starts ShowLogo, which waits for that clip's length and then plays clickAnimation on the
 * click child at half speed. Clicking the Logo object plays a sound, deactivates the click object
 * and the cover itself, and calls LoadChapter. LoadChapter reads the configured chapter from
 * SystemConfigManager and opens PrefacePanel for Chapter_One or ChaptrerPreface for Chapter_Two
 * through their static Instance properties, so those panels must have run Awake first.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts_Chapter_One.Data.Info.Info;
/// <summary>
/// 开始封面界面
/// </summary>
public class CoverPanel : BasePanel
{
    /// <summary>
    /// 静态字段用来访问
    /// </summary>
    public static CoverPanel Instance { get; set; }
    //触发动画1
    private Animation animaone;
    //触发动画2
    private Animation aniloop;
    //点击logo
    private GameObject objclick;
    AudioSource m_audioSource = null;

    /// <summary>
    /// 实例化
    /// </summary>
    protected override void Awake()
    {
        Instance = this;
        SetPanel(gameObject);

        // aniloop comes from the click child and animaone from this object itself; Onclick later
        // deactivates the click child.
        aniloop = transform.Find("click").GetComponent<Animation>();
        animaone = gameObject.GetComponent<Animation>();
        objclick = transform.Find("Logo").gameObject;

        // The Logo object is the click target that leads into LoadChapter.
        UIEventListener.Get(objclick).onClick = Onclick;
    }

    /// <summary>
    /// logo出现
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowLogo()
    {
        objclick.SetActive(true);
        //由动画文件的长度控制时间
        yield return new WaitForSeconds(animaone["startAnimation"].length);
        if (aniloop != null && aniloop["clickAnimation"] != null)
        {
            //speed为正速度，可以手动调节
            float tmpSpeed = aniloop["clickAnimation"].speed;
            float tmpTime = aniloop["clickAnimation"].length;
            // Halving the speed makes the clip take twice its length, so a 2 s clip runs for 4 s.
            aniloop["clickAnimation"].speed = 0.5f;
            float tmpSpeed2 = aniloop["clickAnimation"].speed;
            float tmpTime2 = aniloop["clickAnimation"].length;
            aniloop.Play("clickAnimation");
        }
        objclick.SetActive(true);


    }
    /// <summary>
    /// 等待两秒进入前缀界面
    /// </summary>
    /// <returns></returns>
    private IEnumerator BeginPrePanel()
    {
        //刚开始logo点击之前有两秒时间
        yield return new WaitForSeconds(2);
        // Opens the chapter preface two seconds after this coroutine starts, without any click.
        LoadChapter();

    }
    /// <summary>
    /// 点击logo进入前缀界面
    /// </summary>
    /// <param name="obj"></param>
    void Onclick(GameObject obj)
    {
        AudioSource.PlayClipAtPoint(cybeZo.TSingleton<ResourseManager>.Instance.GetAudioClip(SoundType.Sound52.ToString()), Vector3.zero);
        aniloop.gameObject.SetActive(false);
        // Deactivating this object also ends any coroutines running on it, such as ShowLogo.
        gameObject.SetActive(false);
        LoadChapter();

    }
    /// <summary>
    /// 加载章节
    /// </summary>
    void LoadChapter()
    {
        SystemConfigManager.ConfigChapter tmpChapter = cybeZo.TSingleton<SystemConfigManager>.Instance.GetChapter();
        // Logs the enum's integer value.
        Debug.Log("---------SystemMgr chapter" + (int)tmpChapter);
        // Any other chapter value opens no panel.
        if (tmpChapter == SystemConfigManager.ConfigChapter.Chapter_One)
        {
            PrefacePanel.Instance.ShowAnima();
        }
        else if (tmpChapter == SystemConfigManager.ConfigChapter.Chapter_Two)
        {
            ChaptrerPreface.Instance.ShowAnima();
        }
    }
    /// <summary>
    /// 封面界面开始启动动画
    /// </summary>
    public override void ShowPanel()
    {
        transform.localPosition = Vector3.zero;
        base.ShowPanel();
        animaone.gameObject.SetActive(true);
        // The start sound and clip run only when the clip exists on animaone.
        if (animaone != null && animaone["startAnimation"] != null)
        {
            AudioSource.PlayClipAtPoint(cybeZo.TSingleton<ResourseManager>.Instance.GetAudioClip(SoundType.Sound50.ToString()), Vector3.zero);
            animaone.Play("startAnimation");
        }

        // ShowLogo waits for startAnimation's length, so the logo clip follows the start clip.
        StartCoroutine(ShowLogo());
    }


}
