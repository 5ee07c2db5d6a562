/*
 * Handles a local name and password form stored in PlayerPrefs. Start looks up the child widgets
 * and wires the Login and Region buttons, and init fills the fields from saved keys. Registering
 * saves the typed values only when no name is stored yet and both fields are non-empty, and each
 * case writes a message to the warning label. Login reads the IsFirstLogion int: 0, which GetInt
 * also returns when the key is missing, fades this panel out and m_Preface in. Any other value
 * cross-fades this panel into m_CoreGamePanel.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 这个脚本已经过时
/// </summary>
public class RegionPanel : MonoBehaviour 
{
	/*
		游戏开始界面
	*/

	private GameObject m_LoginBut;
	private GameObject m_RegionBut;
	private UIInput m_Id;
	private UIInput m_PassWord;
	private UILabel m_waring;
    //核心游戏界面
    public GameObject m_CoreGamePanel;
    public GameObject m_Preface;
    void Start()
     {
	    m_LoginBut = transform.Find("Login").gameObject;
		m_RegionBut = transform.Find("Region").gameObject;
		m_Id = transform.Find("PlayerName").GetComponent<UIInput>();
		m_PassWord = transform.Find("PassWrod").GetComponent<UIInput>();
		UIEventListener.Get(m_LoginBut).onClick = login;
		UIEventListener.Get(m_RegionBut).onClick = region;
		m_waring = transform.Find("Waring").GetComponent<UILabel>();
		init();
    }

	private void init()
	{
		if(PlayerPrefs.HasKey("Name"))
		{
			m_Id.value = PlayerPrefs.GetString("Name");
		}
		else
		{
			// With no saved name, the field gets a fixed prompt string.
			m_Id.value = "请输入账号";
		}
		if(PlayerPrefs.HasKey("PassWord"))
		{
			m_PassWord.value = PlayerPrefs.GetString("PassWord");
		}
		else 
		{
			m_PassWord.value = null;
		}
	}
	//进入核心游戏
	private void region(GameObject go)
	{
		// A stored name blocks registering again, whatever has been typed.
		if(PlayerPrefs.HasKey("Name"))
		{
			m_waring.text = "已注册";
			return;
		}
		else if(!PlayerPrefs.HasKey("Name") && m_PassWord.value != string.Empty & m_Id.value != string.Empty)
		{
			PlayerPrefs.SetString("Name",m_Id.value);
			PlayerPrefs.SetString("PassWord",m_PassWord.value);
			if(PlayerPrefs.HasKey("Name"))
			{
				m_waring.text = "注册成功";
			}
		}
		else
		{
			m_waring.text = "账号和密码都不能为空";
		}
	}

     // Update is called once per frame
    void Update()
     {
     }
	 //登录
	private void login(GameObject obj)
	{
        if (PlayerPrefs.GetInt("IsFirstLogion") == 0)
        {
            StartCoroutine(ShowPreface());
        }
        else
        {
            StartCoroutine(GameStart(gameObject, m_CoreGamePanel));
        }
	}

    private IEnumerator GameStart(GameObject curPanel,GameObject nextPanel)
    {
        TweenAlpha.Begin(curPanel, 0.5f, 0.0f);
        // The next panel starts fading in 0.25 s into the 0.5 s fade-out, so the two overlap for
        // 0.25 s.
        yield return new WaitForSeconds(0.25f);
        TweenAlpha.Begin(nextPanel, 0.5f, 1f);
        yield return new WaitForSeconds(0.5f);
	}

    private IEnumerator ShowPreface()
    {
        TweenAlpha.Begin(gameObject, 0.5f, 0.0f);
        yield return new WaitForSeconds(0.5f);
        // The panel is deactivated only after its 0.5 s fade has finished.
        gameObject.SetActive(false);
        TweenAlpha.Begin(m_Preface, 2f, 1f);
        yield return new WaitForSeconds(10);
    }
}
