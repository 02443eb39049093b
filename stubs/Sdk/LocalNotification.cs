// Stand-in for the local-notification plug-in: notifications are not shown, only printed.
using System;
using TORVILOR;

public static class LocalNotification
{
    public static void SendNotification(TimeSpan delay, string title, string message)
        => SdkSettings.Say("notification in " + (int)delay.TotalSeconds + " s: " + title + ": " + message);

    public static void ClearNotifications() => SdkSettings.Say("notifications cleared");
}
