/*
 * Drives the login step. Start creates the SeverMessageDelegate singleton, adds LoginMgr's
 * third-party component to this object, and goes straight into LoginSuccess. That coroutine starts
 * LoginMgr's own LoginSuccess coroutine and polls IsLogin once per frame until it becomes true. It
 * then begins loading the Story scene asynchronously and hides this panel half a second later.
 */
using UnityEngine;
using System.Collections;
using selneRo.RemoteScript;
/// <summary>
/// 登陆界面
/// </summary>
public class LoginPanel : MonoBehaviour
{
    /// <summary>
    /// Holds the instance that woke last, for GetInstance; it is null before any Awake.
    /// </summary>
    private static LoginPanel m_FirstLoginPanel = null;
    void Awake()
    {
        m_FirstLoginPanel = this;
    }

    void Start()
    {
        Debug.Log("LoginPanel.Start()");
        cybeZo.TSingleton<SeverMessageDelegate>.GetInstance();
        cybeZo.TSingleton<LoginMgr>.Instance.AddThirdPtrMgrComponet(gameObject);
        OnStartLoadLevel(string.Empty);
    }

    public void OnDestroy()
    {
    }


    void Update()
    {
    }

    private void OnLogin(GameObject obj)
    {
        StartCoroutine(LoginSuccess());
    }

    /// <summary>
    /// 隐藏登陆界面
    /// </summary>
    public void HidePanel()
    {
        gameObject.SetActive(false);

    }
    /// <summary>
    /// 展示登陆界面
    /// </summary>
    public void ShowPanel()
    {
        //将管理登陆类设置为未登陆
        cybeZo.TSingleton<LoginMgr>.GetInstance().IsLogin = false;
        // IsLogin is reset first, so a later LoginSuccess run waits again for a fresh login.
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(true);
    }
    private IEnumerator LoginSuccess()
    {
        Debug.Log("Begin Login From here --------------");
        StartCoroutine(cybeZo.TSingleton<LoginMgr>.GetInstance().LoginSuccess());
        // Waits one frame at a time; if IsLogin never becomes true, this coroutine never ends.
        while (!cybeZo.TSingleton<LoginMgr>.GetInstance().IsLogin)
        {
            yield return null;
        }
        cybeZo.TSingleton<LoginMgr>.Instance.IsLogin = true;
        Debug.Log("End Login From here --------------");
        Application.LoadLevelAsync("Story");
        // The panel stays visible for half a second while the scene starts loading.
        yield return new WaitForSeconds(0.5f);
        HidePanel();
        yield return null;
    }

    private void OnStartLoadLevel(string level)
    {
        Debug.Log("LoginPanel.OnStartLoadLevel--------------");
        StartCoroutine(LoginSuccess());


    }

    public static LoginPanel GetInstance()
    {
        return m_FirstLoginPanel;
    }
}
