/*
 * Wraps static calls into Android Java classes so game code can drive a platform SDK (init, login,
 * toolbar, purchase, event reports, language) and a voice service without handling JNI itself.
 * Void calls go through callSdkApi, which logs and fires a static call. Calls needing a typed
 * return value, or aimed at another Java class, open their own AndroidJavaClass. The nested
 * VoiceHelper reuses the same private helper against a second Java class, and no state is kept
 * between calls.
 */
using UnityEngine;
using System.Xml;     // XmlDocument, XmlDeclaration, XmlElement



public class ThirdPtf : MonoBehaviour
{
    /// <summary>
    /// AndroidJavaClass looks up this fully qualified Java name, so it must match the class
    /// packaged in the Android build, or the calls that use it fail when made.
    /// </summary>
    private const string SDK_JAVA_CLASS = "com.channel.sdk.ThirdPtf";
	private const string SDK_JAVA_VOICE_CLASS = "com.dw.Unity.GotyeMgr";

    //Sdk Api
    private static void callSdkApi(string className, string apiName, params object[] args)
    {
        // The Java static method is found by name and by the argument types, so apiName must match
        // the Java spelling exactly and each arg must map to the Java parameter type (string to
        // String, int to int, long to long, bool to boolean).
        Debug.Log("Unity3D " + apiName + " calling...");
        // The using block disposes the class handle right after the call, releasing its JNI
        // reference instead of leaving it to garbage collection.
        using (AndroidJavaClass ajc = new AndroidJavaClass(className))
        {
            ajc.CallStatic(apiName, args);
        }
    }

    public static void SetPhpIpPort(string ip, string port)
    {
        callSdkApi(SDK_JAVA_CLASS, "SetPhpIpPort", ip, port);
    }
	
	public static string GetLoginIp()
    {
		// Getters skip callSdkApi because it discards results; CallStatic<string> converts the
		// Java String return into a C# string, and no log line is written.
		using (AndroidJavaClass ajc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            return ajc.CallStatic<string>("GetLoginIp");
        }
    }
	
	public static string GetLoginPort()
    {
		using (AndroidJavaClass ajc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            return ajc.CallStatic<string>("GetLoginPort");
        }
    }

    public static void SDKInit()
    {
        callSdkApi(SDK_JAVA_CLASS, "SDKInit");
    }

    public static void exitSDK()
    {
        callSdkApi(SDK_JAVA_CLASS, "exitSDK");
    }

    public static void ShowLoginView()
    {
        // The Java method is spelled ShowloginView; the lookup is case-sensitive, so this string
        // follows the Java name, not the C# method name.
        callSdkApi(SDK_JAVA_CLASS, "ShowloginView");
    }

    public static void SetAutoRotation(bool isAuto)
    {
        callSdkApi(SDK_JAVA_CLASS, "SetAutoRotation", isAuto);
    }

    public static void ShowToolBar(int place, bool isUseOld)
    {
        callSdkApi(SDK_JAVA_CLASS, "ShowToolBar", place, isUseOld);
    }

    public static void HideToolBar()
    {
        callSdkApi(SDK_JAVA_CLASS, "HideToolBar");
    }

    public static void LogOut()
    {
        callSdkApi(SDK_JAVA_CLASS, "LogOut");
    }

    public static int GetChannelType()
    {
        // Returns the Java int as is; ThirdPtfMgr.GetChannelType caches it and treats -1 as not
        // yet fetched.
        using (AndroidJavaClass ajc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            return ajc.CallStatic<int>("GetChannelType");
        }
    }

    public static void SubmitExtendData(string Type, string Data)
    {
        // Lower-case submitExtendData is the Java name, and like every apiName it must match
        // exactly.
        callSdkApi(SDK_JAVA_CLASS, "submitExtendData", Type, Data);
    }

    public static void Purchase(string Data)
    {
        callSdkApi(SDK_JAVA_CLASS, "Purchase", Data);
    }

    public static void SendImgToWx(string name, string text, string imgPath)
    {
        // Targets a separate Java class, so it opens its own handle instead of using callSdkApi
        // and writes no log line.
        using (AndroidJavaClass ajc = new AndroidJavaClass("com.channel.sdk.WxMgr"))
        {
            ajc.CallStatic("SendImgToWx", name, text, imgPath);
        }
    }

    public static void ShowHelp()
    {
        callSdkApi(SDK_JAVA_CLASS, "ShowHelp");
    }

    public static void FBLogin()
    {
        callSdkApi(SDK_JAVA_CLASS, "FBLogin");
    }

    public static void FBLogOut()
    {
        callSdkApi(SDK_JAVA_CLASS, "FBLogOut");
    }

    public static void FBInvite(string url, string urlImg)
    {
        callSdkApi(SDK_JAVA_CLASS, "FBInvite", url, urlImg);
    }

    public static void FBGetInivtedFrinedList()
    {
    }

    public static void _FBGetPlayedFriendList()
    {
        
    }

    public static void EventNotifyCreateChar(string accountid, string accountname, string serverid)
    {
        callSdkApi(SDK_JAVA_CLASS, "EventNotifyCreateChar", accountid, accountname, serverid);
    }

    public static void EventNotifyLoginChar(string accountid, string accountname, string serverid, string levelid)
    {
        callSdkApi(SDK_JAVA_CLASS, "EventNotifyLoginChar", accountid, accountname, serverid, levelid);
    }

    public static void EventNotifyLogoutChar(string accountid)
    {
        callSdkApi(SDK_JAVA_CLASS, "EventNotifyLogoutChar", accountid);
    }

    public static void EventNotifyLevelUpChar(string accountid, string level)
    {
        callSdkApi(SDK_JAVA_CLASS, "EventNotifyLevelUpChar", accountid, level);
    }

    public static void EventNotifyCustom(string identy)
    {
    }

    public static void ShowEvaluate()
    {
        callSdkApi(SDK_JAVA_CLASS, "ShowEvaluate");
    }

    public static void ReportScore(string id, long value)
    {
        // value stays a C# long, so the Java ReportScore must take a long; ReportProgress below
        // passes an int and needs an int parameter.
        callSdkApi(SDK_JAVA_CLASS, "ReportScore", id, value);
    }

    public static void ReportProgress(string id, int value)
    {
        callSdkApi(SDK_JAVA_CLASS, "ReportProgress", id, value);
    }

    public static void SetLanguage(string lan)
    {
        callSdkApi(SDK_JAVA_CLASS, "SetLanguage", lan);
    }

    public static string GetLocLanguage()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            return ajc.CallStatic<string>("GetLocLanguage");
        }
    }

    public static string GetSdkLanguage()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            return ajc.CallStatic<string>("GetSdkLanguage");
        }
    }

	/// <summary>
	/// As a nested class it can call the outer private callSdkApi, and each of its methods targets
	/// SDK_JAVA_VOICE_CLASS instead of the platform class.
	/// </summary>
	public class VoiceHelper
	{
		public static void Init()
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "Init");
		}
		
		public static void Login(string userId)
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "Login", userId);
		}
		
		public static void Logout()
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "Logout");
		}
		
		public static void EnterRoom(long roomId)
		{
			// roomId is passed as a long, so the Java EnterRoom must take a long.
			callSdkApi(SDK_JAVA_VOICE_CLASS, "EnterRoom", roomId);
		}
		
		public static void LeaveRoom()
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "LeaveRoom");
		}
		
		public static void StartTalk(bool bRealTime)
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "StartTalk", bRealTime);
		}
		
		public static void StopTalk()
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "StopTalk");
		}

		public static void ReqRoomList()
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "ReqRoomList");
		}
		
		public static void ReqBlockList()
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "ReqBlockList");
		}
		
		public static void OnlyWifiDownload(bool enable)
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "OnlyWifiDownload", enable);
		}
		
		public static void StopPlay()
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "StopPlay");
		}
		
		public static void Block(string userId)
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "Block", userId);
		}
		
		public static void Unblock(string userId)
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "Unblock", userId);
		}
		
		public static void BlockBy(string userId)
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "BlockBy", userId);
		}
		
		public static void UpdateFriends(string userIds)
		{
			callSdkApi(SDK_JAVA_VOICE_CLASS, "UpdateFriends", userIds);
		}
	}
}
