/*
 * Forwards local-notification requests to the Android Java class through static JNI calls. The
 * repeat type travels as its int position in RepeatType, so None is 0, Day is 1 and 6Hour is 2,
 * and reordering the enum changes what is sent.
 */
using UnityEngine;

/// <summary>
/// 本地通知
/// </summary>
public static class SysServer
{
    static AndroidJavaClass klass = new AndroidJavaClass("com.dw.Unity.SysMgr");

    public enum RepeatType
    {
        RepeatType_None,
        RepeatType_Day,
        RepeatType_6Hour,
    }

    public static void SetLocalNotification(string message, int hour, int minute, int second, RepeatType repeatType)
    {
        klass.CallStatic("SetLocalNotification", message, hour, minute, second, (int)repeatType);
    }

    public static void CancelAllLocalNotifications()
    {
        klass.CallStatic("CancelAllLocalNotifications");
    }
}
