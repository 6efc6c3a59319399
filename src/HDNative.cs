// Plain stand-in for the device's native calls (country, push token, local notifications).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The device side: the user's country, the push token and local notifications. The country comes
/// from the system locale, the push token is made once on this machine and kept in PlayerPrefs, and
/// scheduled notifications are kept in a list.
/// </summary>
public static class HDNative
{
    /// <summary>One scheduled local notification.</summary>
    public class LocalNotification
    {
        public int id;
        public string title;
        public string message;
        public int delaySeconds;
        public string colorHex;
        public DateTime fireTime;
    }

    const string PushTokenKey = "HDNativePushToken";

    static readonly List<LocalNotification> s_notifications = new List<LocalNotification>();

    /// <summary>The notifications scheduled and not cancelled.</summary>
    public static List<LocalNotification> Notifications { get { return s_notifications; } }

    /// <summary>
    /// Answers the two-letter country of the system locale ("KR", "JP" …), or an empty string
    /// when the locale names no country.
    /// </summary>
    public static void GetCountry(Action<string> callback)
    {
        string country = string.Empty;
        CultureInfo[] cultures = { CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture };
        for (int i = 0; i < cultures.Length && country.Length == 0; i++)
        {
            CultureInfo culture = cultures[i];
            if (culture == null || string.IsNullOrEmpty(culture.Name) || culture.IsNeutralCulture)
                continue;
            try
            {
                country = new RegionInfo(culture.Name).TwoLetterISORegionName.ToUpperInvariant();
            }
            catch (ArgumentException)
            {
                country = string.Empty;
            }
        }
        if (callback != null)
            callback(country);
    }

    /// <summary>
    /// Answers this install's push token, made the first time and kept afterwards.
    /// </summary>
    public static void GetPushToken(Action<string> callback)
    {
        string token = PlayerPrefs.GetString(PushTokenKey, string.Empty);
        if (string.IsNullOrEmpty(token))
        {
            token = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString(PushTokenKey, token);
            PlayerPrefs.Save();
        }
        if (callback != null)
            callback(token);
    }

    /// <summary>
    /// Schedules a notification after delaySeconds; one with the same id replaces the earlier one.
    /// </summary>
    public static void LocalNotificationSet(int id, string title, string message, int delaySeconds, string colorHex)
    {
        LocalNotificationCancel(id);
        LocalNotification notification = new LocalNotification();
        notification.id = id;
        notification.title = title;
        notification.message = message;
        notification.delaySeconds = delaySeconds;
        notification.colorHex = colorHex;
        notification.fireTime = DateTime.Now.AddSeconds(delaySeconds);
        s_notifications.Add(notification);
    }

    public static void LocalNotificationCancel(int id)
    {
        s_notifications.RemoveAll(n => n.id == id);
    }

    public static void LocalNotificationCancelAll()
    {
        s_notifications.Clear();
    }
}
