/*
 * Runs the third-party login as a coroutine on a singleton. It either fakes a login for channel
 * type 1 or initialises the SDK and waits for its callback, and it separately sets up the public
 * gate.
 */
using System;
using UnityEngine;
using System.Collections;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Global;

 public class LoginMgr :  cybeZo.TSingleton<LoginMgr>, IDisposable
{
    /// <summary>
    /// Static, so the login flag is shared by all instances; IsLogin reads and writes it.
    /// </summary>
    private static bool m_bIsLoginIn = false;
    public void Dispose()
    {
    }

    public void AddThirdPtrMgrComponet(GameObject obj)
    {
        // With no public gate yet, the "Public" server entry's address is added as one; otherwise
        // the gate is marked as obtained.
        if (ServerInfoManager.GetInstance().GetPublisGate() == null)
        {
            ServerInfo info;
            ServerInfoManager.GetInstance().GetServerInfo("Public", out info);
            ServerInfoManager.Instance.AddGate(info.Ip, info.Port);
        }
        else
        {
            ThirdPtfMgr.Instance.IsGetPublicGateSuc = true;
        }
    }

    public IEnumerator LoginSuccess()
    {
        if (ThirdPtfMgr.Instance.GetChannelType() == 1)
        {
			//不走sdk
            ThirdPtfMgr.Instance.SDKLoginInCallback("123456,222222");
            IsLogin = true;
        }
        else
        {
			
            ThirdPtfMgr.Instance.SDKInit();

            ThirdPtfMgr.Instance.OnSDKLoginIn = this._OnSDKLoginInSuc;

            // Yields each frame until _OnSDKLoginInSuc sets IsLogin; if the flag is already true,
            // the loop ends at once.
            while (!m_bIsLoginIn)
            {
                yield return null;
            }
        }
        
        yield return null;
    }

    public void _OnSDKLoginInSuc(string str)
    {
        IsLogin = true;
    }

    #region 属性

    public bool IsLogin
    {
        get { return m_bIsLoginIn; }
        set { m_bIsLoginIn = value; }
    }

    #endregion
}
