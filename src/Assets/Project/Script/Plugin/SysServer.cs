using System;

/// <summary>
/// 本地通知
/// </summary>
public static class SysServer
{
    public enum RepeatType
    {
        RepeatType_None,
        RepeatType_Day,
        RepeatType_6Hour,
    }

    public static void SetLocalNotification(string message, int hour, int minute, int second, RepeatType repeatType)
    {
        throw new NotImplementedException("[sdk]");
    }

    public static void CancelAllLocalNotifications()
    {
        throw new NotImplementedException("[sdk]");
    }
}
