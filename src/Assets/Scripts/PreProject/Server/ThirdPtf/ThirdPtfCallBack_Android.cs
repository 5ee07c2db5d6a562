/*
 * Receives result messages from the Android-side platform SDK as JSON strings and routes each one
 * to a matching game-side handler. OnGameSdkCallback parses the message and reads its
 * callbackType, code and data fields, then switches on the type. Each private handler logs, and
 * for most types it forwards to the shared ThirdPtfMgr.Instance singleton. Only init, login and
 * logout check the result code; the other handlers forward or act regardless of it. Several
 * handlers pass null onward instead of the data string.
 */
using UnityEngine;
using LitJson;

public class ThirdPtfCallBack_Android : MonoBehaviour {
    
    public ThirdPtfCallBack_Android()
    {
    }

    /// <summary>
    /// Expects an object such as {"callbackType":"Login","code":0,"data":"abc"}, which ends up as
    /// OnLoginResult(0, "abc").
    /// </summary>
    public void OnGameSdkCallback(string jsonstr)
    {
        Debug.Log("SdkCallbackMessage - OnGameSdkCallback message: jsonstr=" + jsonstr);
        JsonData jd_callbackObj = JsonMapper.ToObject(jsonstr);
        string type_str = (string)jd_callbackObj["callbackType"];
        // LitJson's explicit casts require the field types to match. Code must be a JSON integer,
        // and data must be a JSON string, even for callbacks that ignore it; otherwise the cast
        // throws.
        int code_int = (int)jd_callbackObj["code"];
        JsonData jd_data = jd_callbackObj["data"];
        // A type with no case is dropped, just like the listed cases that have an empty body,
        // leaving only the log line above.
        switch (type_str)
        {
            case "InitSDK":
                OnInitResult(code_int, (string)jd_data);
                break;
            case "Login":
                OnLoginResult(code_int, (string)jd_data);
                break;
            case "Logout":
                OnLogout(code_int, (string)jd_data);
                break;
            case "FloatMenu":
                break;
            case "UserCenter":
                break;
            case "EnterUI":
                break;
            case "Pay":
                OnPayCallback(code_int, (string)jd_data);
                break;
            case "UPointCharge":
                break;
            case "IsUCVip":
                break;
            case "GetUCVipInfo":
                break;
            case "ExitSDK":
                OnExitSDK(code_int,(string)jd_data);
                break;
            case "WxShare":
                OnWxShare(code_int, (string)jd_data);
                break;
            case "ReceiveVoice":
                break;
            case "ReqBlockList":
                onReqBlockList(code_int, (string)jd_data);
                break;
			case "AutoStopTalk":
                onAutoStopTalk(code_int, (string)jd_data);
                break;
			case "Block":
                onBlocked(code_int, (string)jd_data);
                break;
			case "Unblock":
                onUnblocked(code_int, (string)jd_data);
                break;
            case "BlockBy":
                onBlockedBy(code_int, (string)jd_data);
                break;
			case "VoiceLogin":
                onVoiceLogin(code_int, (string)jd_data);
                break;
            case "VoiceEnterRoom":
                onVoiceEnterRoom(code_int, (string)jd_data);
                break;
            case "VoiceLeaveRoom":
                onVoiceLeaveRoom(code_int, (string)jd_data);
                break;
            case "FBInviteComplete":
                OnFbInvite(code_int, (string)jd_data);
                break;
            case "FBLoginInComplete":
                OnFbLogin(code_int, (string)jd_data);
                break;
            
            case "FBLoginOutComplete":
                OnFbLogout(code_int, (string)jd_data);
                break;
        }
    }

    //初始化GameSDK的回调函数
    private void OnInitResult(int code, string msg)
    {
        Debug.Log(string.Format("OnGameSdkCallback - OnInitResult: code={0}, msg={1}", code, msg));
        
        // Only code 0 counts as success; any other code is logged and the manager is never told.
        if (code == 0)
        {
            Debug.Log("init succeeded");
            ThirdPtfMgr.Instance.SDKInitFinished (null);

        }
        else
        {
            Debug.Log("游戏初始化失败");
        }
    }

    //登陆返回，进入游戏
    private void OnLoginResult(int code, string msg)
    {
	    Debug.Log (string.Format ("OnGameSdkCallback - OnLoginResult: code={0}, msg={1}", code, msg));
	    // A nonzero login code gets no branch of its own; only the log line above records it.
	    if (code == 0) {
		    Debug.Log ("login success!");
		    ThirdPtfMgr.Instance.SDKLoginInCallback (msg);
        }
    }

    //登出游戏
    private void OnLogout(int code, string msg)
    {
        Debug.Log(string.Format("OnGameSdkCallback - OnLogout: code={0}, msg={1}", code, msg));
        if (code == 0)
        {
            Debug.Log("Logout Suc!");
            ThirdPtfMgr.Instance.SDKLoginOut(null);
        }
        else
        {
            Debug.Log("Logout Error!");
        }
    }

    //退出SDK
    private void OnExitSDK(int code, string msg)
    {
        Debug.Log("SDK ensure exit!");
        // Quits on any code, since the code argument is never read.
        UnityEngine.Application.Quit();
    }

    //付费回调
    private void OnPayCallback(int code, string msg)
    {
		Debug.Log ("pay callback");
		// The data string goes to the manager for every code; nothing here tells success from
		// failure.
		ThirdPtfMgr.Instance.SDKPurchaseFinished(msg);
    }

	private void OnWxShare(int code, string msg)
	{
		Debug.Log("android wxShare finished");
		// Both the code and the data are discarded, so the manager receives only null as a signal
		// that sharing finished.
		ThirdPtfMgr.Instance.OnWxShareResult(null);
	}

	private void onReqBlockList(int code,string msg)
	{
		Debug.Log ("android onReqBlockList ");
		ThirdPtfMgr.Instance.OnReqBlockList(msg);
		
	}

	private void onAutoStopTalk(int code,string msg)
	{
		Debug.Log ("android onReqBlockList ");
		ThirdPtfMgr.Instance.OnAutoStopTalk(msg);
	}

	/// <summary>
	/// Block and Unblock results are only logged and never reach the manager, unlike BlockBy.
	/// </summary>
	private void onBlocked(int code,string msg)
	{
		Debug.Log ("android onBlocked ");
	}

	private void onUnblocked(int code,string msg)	
	{
		Debug.Log ("android onUnblocked ");
	}

	private void onBlockedBy(int code,string msg)
	{
		Debug.Log ("android onBlockedBy ");
        ThirdPtfMgr.Instance.OnBlockedBy(msg);
    }

	private void onVoiceLogin(int code,string msg)
	{
		Debug.Log ("android onVoiceLogin ");
        // The voice handlers forward the raw data string and ignore the code.
        ThirdPtfMgr.Instance.OnVoiceLogin(msg);
    }

    private void onVoiceEnterRoom(int code, string msg)
    {
        Debug.Log("android onVoiceEnterRoom ");
        ThirdPtfMgr.Instance.OnVoiceEnterRoom(msg);
    }

    private void onVoiceLeaveRoom(int code, string msg)
    {
        Debug.Log("android onVoiceLeaveRoom ");
        ThirdPtfMgr.Instance.OnVoiceLeaveRoom(msg);
    }

    private void OnFbInvite(int code, string msg)
    {
        Debug.Log("android FbInvite finished");
        // As with sharing, the invite result is reduced to a null notification.
        ThirdPtfMgr.Instance.FBInviteComplete(null);
    }

    private void OnFbLogin(int code, string msg)
    {
        // Facebook login and logout results stop here after logging.
        Debug.Log("android FbLogin finished");
    }

    private void OnFbLogout(int code, string msg)
    {
        Debug.Log("android FbLogout finished");
    }
}
