/*
 * Drives a settings panel. Awake finds the back, change and restart buttons under Background and
 * hooks their clicks, and ShowPanel activates the object and plays the show animation. The back
 * button plays the out animation, and the change button flips a stored PlayerPrefs flag.
 */
using UnityEngine;

public class SettingPanel : MonoBehaviour {

    private Animation m_animation;
    private GameObject m_ReStart;
    private GameObject m_Back;
    private GameObject n_Change;

    
    public GameMgr m_GameMgr;

	// Use this for initialization
	void Awake () {
        // The child paths are fixed. If a child is renamed, Find returns null and the calls after
        // it throw.
        m_animation = transform.Find("Background").GetComponent<Animation>();
        m_Back = transform.Find("Background/back").gameObject;
        n_Change = transform.Find("Background/Change").gameObject;
        m_ReStart = transform.Find("Background/ReStart").gameObject;
        UIEventListener.Get(m_Back).onClick = closePanel;
        UIEventListener.Get(m_ReStart).onClick = reStartGame;
        UIEventListener.Get(n_Change).onClick = chanpePreface;
	}

    void chanpePreface(GameObject go)
    {
        // GetInt returns 0 for a missing key, so the first click stores 1, and after that the
        // value alternates between 0 and 1.
        if (PlayerPrefs.GetInt("showType1") == 0)
        {
            PlayerPrefs.SetInt("showType1", 1);
        }
        else
        {
            PlayerPrefs.SetInt("showType1", 0);
        }
    }
    void reStartGame(GameObject go)
    {      
    }
	// Update is called once per frame
	void Update () {
	
	}
    public void ShowPanel()
    {
        this.gameObject.SetActive(true);
        m_animation.Play("SettingAnimation");
    }
    void closePanel(GameObject obj)
    {
        m_animation.Play("SettingOutAnimation");
    }
}
