using System;

/// <summary>
/// The game clock. Time is this machine's local time, moved by the offset that the last
/// TimeInitialize gave (the server's "time" at sign-in), so day changes, cooldowns and time away
/// follow the server's clock once it has answered. No outside time server is asked.
/// </summary>
public static class HDTime
{
    /// <summary>
    /// Set by TimeInitialize; GameMain clears it on pause and resume, so the time away is measured
    /// again on the server's clock after the next sign-in.
    /// </summary>
    public static bool mInitFlag = false;

    static TimeSpan mOffset = TimeSpan.Zero;

    public static DateTime Time
    {
        get { return DateTime.Now + mOffset; }
    }

    public static bool IsLoaded()
    {
        return mInitFlag;
    }

    /// <summary>
    /// Takes the server's time as Unix seconds, Unix milliseconds or .NET ticks (told apart by
    /// size) and keeps its distance from the local clock.
    /// </summary>
    public static void TimeInitialize(long serverTime)
    {
        DateTime server;
        if (serverTime >= 100000000000000L)
        {
            server = new DateTime(serverTime, DateTimeKind.Utc);
        }
        else if (serverTime >= 100000000000L)
        {
            server = DateTimeOffset.FromUnixTimeMilliseconds(serverTime).UtcDateTime;
        }
        else
        {
            server = DateTimeOffset.FromUnixTimeSeconds(serverTime).UtcDateTime;
        }
        mOffset = server - DateTime.UtcNow;
        mInitFlag = true;
    }
}
