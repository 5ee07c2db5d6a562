/*
 * Reads the device's MAC address, advertising ID and app version through native code that depends
 * on the platform. On iOS it calls functions linked into the player with DllImport("__Internal").
 * On Android it calls static methods on the Java classes held in the two static fields. Other
 * platforms get fixed fallbacks.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Device {
    /// <summary>
    /// These are created only on Android and are null elsewhere. Each method checks the platform
    /// before touching them.
    /// </summary>
    static AndroidJavaClass kclassDeviceMgr = Application.platform == RuntimePlatform.Android ? new AndroidJavaClass("com.dw.Unity.DeviceMgr") : null;
    static AndroidJavaClass klass = Application.platform == RuntimePlatform.Android ? new AndroidJavaClass("com.dw.Unity.SysMgr") : null;
    [DllImport("__Internal")]
    private static extern string _GetMacAddress();

    [DllImport("__Internal")]
    private static extern string _GetIDFA();

    [DllImport("__Internal")]
    private static extern string _GetVersion();

    /// <summary>
    /// 获取系统Mac地址.
    /// </summary>
    public static string GetMacAddress()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _GetMacAddress();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return kclassDeviceMgr.CallStatic<string>("_GetMacAddress");
        }
        else
        {
            return string.Empty;
        }
    }

    //设备唯一ID
    public static string GetIDFA()
    {
        // There is no Android branch, so every platform other than iOS gets an empty string.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _GetIDFA();
        }
        else
        {
            return string.Empty;
        }
    }

    public static string getVersion()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _GetVersion();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return klass.CallStatic<string>("getVersion");
        }
        else
        {
            // Fixed fallback for every platform other than iOS and Android, including the editor.
            return "1.0.2.0";
        }
    }
}
