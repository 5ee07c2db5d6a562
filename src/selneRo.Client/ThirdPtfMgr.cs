/*
 * Keeps one persistent component between game code and the platform SDK: it forwards requests to
 * ThirdPtf, receives SDK results through public one-string callbacks, stores login data and flags,
 * and re-raises results through NotifyHandler fields. The login path runs SDKInit, then
 * SDKInitFinished opens the login view, then SDKLoginInCallback stores the ids and connects to the
 * publish server once both SDK login and gateway flags hold. The connect-success event then
 * requests a game login chosen by channel type. It also keeps a stack of window ids that decides
 * when the back key is handled, and pumps remote messages every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThirdPtfMgr : MonoBehaviour
{
    private int _yyb_type;
    private bool _isInit = false;
    private bool _isSDKLoginIn = false;
    private int _curPurchaseProId;
    /// <summary>
    /// Starts true, so on phones only the SDK login flag gates _startConnectPublicSer unless
    /// IsGetPublicGateSuc is set to false.
    /// </summary>
    private bool _isGetPublicGateSuc = true;
    /// <summary>
    /// -1 means the channel type has not been read yet; GetChannelType fills it on first use.
    /// </summary>
    private int _curChannelType = -1;

    public static ThirdPtfMgr Instance;
    
    public delegate void NotifyHandler(string text);
    public NotifyHandler OnSDKInitFinished;
    public NotifyHandler OnSDKLoginIn;
    public NotifyHandler OnSDKLoginOut;
    public NotifyHandler OnSDKPurchaseFinished;
    public NotifyHandler OnWxSDKShareFinished;
	public NotifyHandler OnStopRecordSuc;
	public NotifyHandler OnStartRecordFail;
	
	public NotifyHandler OnReqBlockList;
	
	public NotifyHandler OnAutoStopTalk;
	public NotifyHandler OnBlockedBy;
	
	public NotifyHandler OnVoiceLogin;
	public NotifyHandler OnVoiceEnterRoom;
	public NotifyHandler OnVoiceLeaveRoom;
	
    private Dictionary<string, NotifyHandler> mReceiveVoiceListeners = new Dictionary<string, NotifyHandler>();
    private Dictionary<string, NotifyHandler> mBlockedListeners = new Dictionary<string, NotifyHandler>();
    private Dictionary<string, NotifyHandler> mUnblockedListeners = new Dictionary<string, NotifyHandler>();
	
	private string _userId = string.Empty;
	private string _sessionId = string.Empty;
	
	private string _yyb_openkey = string.Empty;
    private string _yyb_pay_token = string.Empty;
    private string _yyb_appid = string.Empty;
    private string _yyb_pf = string.Empty;
    private string _yyb_pfKey = string.Empty;

    public bool bCreateRole = false;

    public bool bLoginFaceBook = false;

    public bool bShowLoginNotice = false;

    /// <summary>
    /// The back-key timer is checked by IsSupportKeyBack (above 0.5) and IsSupportKeyBack1 (above
    /// 1); this class only resets it to 0 and never raises it.
    /// </summary>
    public  float _last_timeoff_back = 0f;

    bool bCheckBackKey = true;
    bool bSupportKeyBack = true;

    public  bool bOffAllKeyCheck = false;

    public bool bBattleEnd = true;

    Stack<int> _stack_backs = new Stack<int>();

    public void SetCheckKeyBack(int id,string name)
    {
        Debug.Log("SetCheckKeyBack " + name);
        
        
        // Stopping WaitAndChange by name cancels a pending delayed re-enable of bCheckBackKey, but
        // only an instance started with the string overload of StartCoroutine.
        bCheckBackKey = false;
        _stack_backs.Push(id);
        StopCoroutine("WaitAndChange");
           
    }

    public void SetCloseKeyBack(bool b)
    {
       
        bCheckBackKey = b;        
    }
    

    public void ResetKeyCheckOnly(int id,string name)
    {
        Debug.Log("ResetKeyCheck " + name);

        // Pops the top id whatever its value, because the id argument is never compared, so
        // windows must be reset in reverse push order. On an empty stack the pop is skipped.
        _last_timeoff_back = 0f;

        if (_stack_backs.Count >= 1)
        {
            _stack_backs.Pop();
        }

    }

    public void ClearAllCheckKeyWindow()
    {

        _stack_backs.Clear();

    }

    public int GetCheckKeyWindowCount()
    {


        return _stack_backs.Count;
    }   

    public void ResetKeyCheck(int id,string name)
    {
        Debug.Log("ResetKeyCheck " + name);
        
        _last_timeoff_back = 0f;

        if (_stack_backs.Count >= 1)
        {
            _stack_backs.Pop();
        }
         
    }
    

    IEnumerator WaitAndChange(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        bCheckBackKey = true;
    }

    public bool IsSupportKeyBack(int id)
    {
        
        if (bOffAllKeyCheck)
            return false;
        if (!bSupportKeyBack)
            return false;

        // Passes only when both switches allow it, the timer exceeds 0.5, and either no window is
        // stacked or the caller's id is on top. Example: with 3 then 7 pushed and timer 0.6, id 7
        // gets true and id 3 gets false; with timer 0.4 every id gets false.
        if (_last_timeoff_back > 0.5f)
        {
            if (_stack_backs.Count >= 1)
            {
                int top = _stack_backs.Peek();
                if(top == id)
                    return true;  
            }
            else
            {
                return true;
            }
            
        }
        return false;
    }

    public bool IsSupportKeyBack1()
    {
        if (bOffAllKeyCheck)
            return false;
        if (!bSupportKeyBack)
            return false;


        // The timer alone decides: above 1 returns true, and both remaining paths return false
        // whatever the stack holds.
        if (_last_timeoff_back > 1f)
            return true;

        if (_stack_backs.Count >= 1)
            return false;
        return false;

    }
    
 

	void Awake()
	{
		// A second copy destroys its GameObject at once and returns before AddComponent, so only
		// the kept object gets an AbResMgr and persists across scene loads.
		if (Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
		else
        {
            Instance = this;
			DontDestroyOnLoad(gameObject);
        }
		gameObject.AddComponent<AbMgr.AbResMgr>();
	}

    void Start()
    {
		// Subscribing in Start means a duplicate destroyed in Awake never registers these
		// listeners.
		cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_WeChatShareResult, OnNotifyWeChatShareResult);
        cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_ConnectSuccess, _OnConnectPublishSerSuc);
        cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyPublicLoginSuccess, _OnPublicLoginSuc);
    }

    void Update()
    {
        cybeZo.TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().UpdateMessage(Time.deltaTime);
    }

    void _OnPublicLoginSuc(object param)
    {
        cybeZo.TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.Instance.Dispose();
    }

    void _OnConnectPublishSerSuc(object param)
    {
        int channelType = ThirdPtfMgr.Instance.GetChannelType();
        // Channel types up to 5000 raise RequestLogin and higher ones raise RequestLoginChannel;
        // for example, 5000 takes this branch and 5001 takes the else.
        if (channelType <= 5000)
        {
            string nickName = string.Empty;
            selneRo.GameLogic.UILogic.stLoginParam loginParam = new selneRo.GameLogic.UILogic.stLoginParam();
            // In this branch, platforms other than iPhone and Android fall back to the Android
            // channel, so an editor run still sends one.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                loginParam.channel = ResourseManager.IOS_CHANNEL;
            else if (Application.platform == RuntimePlatform.Android)
                loginParam.channel = ResourseManager.ANDROID_CHANNEL;
            else
                loginParam.channel = ResourseManager.ANDROID_CHANNEL;
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_RequestLogin, loginParam);
        }
        else
        {
            selneRo.GameLogic.UILogic.stLoginParam loginParam = new selneRo.GameLogic.UILogic.stLoginParam();
            // This branch has no fallback, so on other platforms loginParam.channel keeps its
            // default value.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                loginParam.channel = ResourseManager.IOS_CHANNEL;
            else if (Application.platform == RuntimePlatform.Android)
                loginParam.channel = ResourseManager.ANDROID_CHANNEL;
            cybeZo.TSingleton<selneRo.GameLogic.UILogic.UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_RequestLoginChannel, loginParam);
        }
    }

    void _OnGetPublicGateSuc(object param)
    {
        // Both this path and SDKLoginInCallback call _startConnectPublicSer, so whichever of
        // gateway and SDK login arrives last triggers the connect.
        _isGetPublicGateSuc = true;
        _startConnectPublicSer();
    }

    void _startConnectPublicSer()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("_startConnectPublicSer() " + _isSDKLoginIn + " " + _isGetPublicGateSuc);
            // On phones both the SDK login and the gateway flag must hold; other platforms connect
            // at once without waiting for either.
            if (_isSDKLoginIn && _isGetPublicGateSuc)
                cybeZo.TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().ConnectPublishServer();
        }
        else
        {
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().ConnectPublishServer();
        }
    }

    public void SetPhpIpPort(string ip, string port)
    {
            
    }
	
	public string GetLoginIp()
    {
		
		return string.Empty;
	}
	
	public string GetLoginPort()
    {
		
		return string.Empty;
		
	}
	
	public void SDKInit()
    {
	    ThirdPtf.SDKInit();			
    }

    public void ShowLoginView()
    {
        if (_isInit)
            ThirdPtf.ShowLoginView();
        else
            Debug.Log("ShowLoginView error not init");
    }

    public void SetAutoRotation(bool isAuto)
    {
       
    }

    /// <param name="place">1:左上 2:右上 3:左中 4:右中 5:左下 6:右下</param>	
    public void ShowToolBar(int place = 2, bool isUseOld = true)
    {
        
    }

    public void HideToolBar()
    {
      
	}

    public void ShowHelp()
    {
       
    }

    public int GetChannelType()
    {
        Debug.Log("GetChannelType " + _curChannelType);
	    // Java is reached only on the first call, or on any call while the SDK still returns -1.
	    // For example, a first result of 3 is cached, and later calls return 3 with no JNI call.
	    if (_curChannelType== -1)
		{
            _curChannelType = ThirdPtf.GetChannelType();
		}
        Debug.Log("GetChannelType 2 " + _curChannelType);
        return _curChannelType;
    }

    private enum eToolBarPlace
    {
        eToolBarAtTopLeft = 1,
        eToolBarAtTopRight = 2,
        eToolBarAtMiddleLeft = 3,
        eToolBarAtMiddleRight = 4,
        eToolBarAtBottomLeft = 5,
        eToolBarAtBottomRight = 6,
    }
	
	///type:getYybUserInfo、payment、other、login、createGameRole
	///declareAndPayForProduct:"ProductName,ProductPrice,ProductDesc,ProductQuality"
	///createGameRole:"ServerUin,ServerName,RoleUin,RoleName,RolelLv"
	public void SubmitExtendData(string dataType, string data)
	{
	}
	
	public string UserId
	{
		get
		{
			return _userId;
		}
		set
		{
			_userId = value;
		}
	}
	
	public string SessionId
	{
		get
		{
			return _sessionId;
		}
	}
	
	/// <summary>
	/// 应用宝的logintype
	/// </summary>
	public int YYB_Type
	{
		get
		{
			return _yyb_type;	
		}
	}
	
	public string YYB_OpenKey
	{
		get
		{
			return _yyb_openkey;
		}
	}
	
	public string YYB_PayToken
	{
		get
		{
			return _yyb_pay_token;
		}
	}
	
	public string YYB_AppId
	{
		get
		{
			return _yyb_appid;
		}
	}
	
	public string YYB_Pf
	{
		get
		{
			return _yyb_pf;
		}
	}
	
	public string YYB_PfKey
	{
		get
		{
			return _yyb_pfKey;
		}
	}
	
	public bool IsInit
    {
        get { return _isInit; }
    }

    //当期点击购买的ProId
    public int CurPurchaseProId
    {
        get { return _curPurchaseProId; }
        set { _curPurchaseProId = value; }
    }

    public bool IsSDKLoginIn
    {
        get { return _isSDKLoginIn; }
        set { _isSDKLoginIn = value; }
    }

    public bool IsGetPublicGateSuc
    {
        get { return _isGetPublicGateSuc; }
        set { _isGetPublicGateSuc = value; }
    }

    public void LogOut()
    {
    }
    
    public void Purchase(string data)
    {
    }

    public void SendImgToWx(string name, string text, string imgPath)
    {
        
    }

    public void ExitSDK()
    {

    }

    public void EventNotifyCustom(string strEvent)
    {
        ThirdPtf.EventNotifyCustom(strEvent);
    }

	/// <summary>
	/// FB邀请好友回调
	/// </summary>
	public void FBInviteComplete(string param)
    {
		Debug.Log ("ThirdPtfMgr FBInviteComplete");
		
    }
	

	// SDKAPI
    

    private void OnClickExit()
    {
        Application.Quit();
    }

    public void SDKInitFinished(string param) 
    {
        // _isInit must be set before ShowLoginView, which only logs an error while the flag is
        // false.
        _isInit = true;
		Instance.GetChannelType();
		ShowLoginView();
 
        // Each NotifyHandler in this class is called with null, so subscribers get no payload and
        // must read state through the properties.
        if (OnSDKInitFinished != null)
        {
            OnSDKInitFinished(null);
        }
    }

    public void SDKLoginInCallback(string param)
    {
		Debug.Log("ThirdPtfMgr.SDKLoginInCallback()");
        if (param != null)
        {
            // param holds comma-separated fields, user id first and session id second. For
            // example, "u1,s9" stores u1 and s9, "u1,s9,x" ignores x, and "u1" logs an error and
            // returns with no state changed; a null param does nothing.
            string[] ss = param.Split(',');
            if (ss.Length < 2)
            {
				Debug.LogError("sdk login fail");
                return;
            }
			_userId = ss[0];
            _sessionId = ss[1];
            ShowToolBar();

            // The flag is set before _startConnectPublicSer because that method checks it; in the
            // other order, phones would skip the connect.
            _isSDKLoginIn = true;
			
			_startConnectPublicSer();
			
            if (OnSDKLoginIn != null)
            {
                OnSDKLoginIn(null);
            }

        }
    }

    public void SDKLoginOut(string param)
    {
        // Clearing the flag stops a later gateway notification from connecting until the SDK logs
        // in again.
        _isSDKLoginIn = false;
        if (OnSDKLoginOut != null)
        {
            OnSDKLoginOut(null);
        }
    }

    public void SDKPurchaseFinished(string param) 
    {
        if (OnSDKPurchaseFinished != null)
        {
            OnSDKPurchaseFinished(null);
        }
    }

    public void StopRecordSuc(string param)
	{
		Debug.Log("StopRecordSuc");
		
		if (OnStopRecordSuc != null)
        {
            OnStopRecordSuc(null);
        }
	}
	
	public void StartRecordFail(string param)
	{
		Debug.Log("StartRecordFail");
		
		if (OnStartRecordFail != null)
        {
            OnStartRecordFail(null);
        }
	}
	bool bNotifyShareSuc = true;

    IEnumerator sendShareSuc()
    {
        // While the share is unconfirmed, this waits one second, then polls every five seconds
        // until bNotifyShareSuc turns true or the coroutine is stopped.
        if (!bNotifyShareSuc)
            yield return  new WaitForSeconds (1);
        while (!bNotifyShareSuc)
        {
            yield return  new WaitForSeconds (5); 
        }
    }



    public void OnWxShareResult(string param) 
    {
        
        Debug.Log("ThirdPtfMgr OnWxShareResult");
        
        
        bNotifyShareSuc = false;
        // Stopping before starting keeps a single sendShareSuc running, and both calls use the
        // string name so StopCoroutine can find it.
        StopCoroutine("sendShareSuc");
        StartCoroutine("sendShareSuc");
        if (OnWxSDKShareFinished != null)
        {
            OnWxSDKShareFinished(null);
            
        }
       
    }

    void OnNotifyWeChatShareResult(object param)
    {
        // param must be a boxed int or the cast throws; 0 confirms the share and stops the
        // polling, while other values leave it running.
        if ((int)param == 0)
        {
            bNotifyShareSuc = true;
            StopCoroutine("sendShareSuc");
        }
    }

    public void FiveStar()
    {

    }
    //差评
    public void BadStar()
    {

    }

    public void Ignore()
    {

    }
}
