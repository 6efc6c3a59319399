using System;
using UnityEngine;

namespace HDModel
{
    /// <summary>
    /// Small helpers: colours from hex text (also as the string extension "FFFFFF".hexToColor()),
    /// a millisecond tick count, a repeating 0..1 value and the permission check.
    /// </summary>
    public static class HDUtil
    {
        /// <summary>
        /// "RRGGBB" or "RRGGBBAA", with or without a leading '#'; alpha is 1 when not given. Text
        /// that is not hex gives white.
        /// </summary>
        public static Color hexToColor(this string hex)
        {
            if (hex == null)
                hex = string.Empty;
            hex = hex.Trim().TrimStart('#');
            byte r = 255, g = 255, b = 255, a = 255;
            if (hex.Length == 6 || hex.Length == 8)
            {
                try
                {
                    r = Convert.ToByte(hex.Substring(0, 2), 16);
                    g = Convert.ToByte(hex.Substring(2, 2), 16);
                    b = Convert.ToByte(hex.Substring(4, 2), 16);
                    if (hex.Length == 8)
                        a = Convert.ToByte(hex.Substring(6, 2), 16);
                }
                catch (FormatException)
                {
                    r = g = b = a = 255;
                }
            }
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// Milliseconds since the machine started; callers measure time-outs by its difference.
        /// </summary>
        public static long GetTickCount()
        {
            return Environment.TickCount64;
        }

        /// <summary>
        /// Goes from 0 up to 1 and back to 0 as the time value grows by 2, then repeats.
        /// </summary>
        public static float RepeatValueCurrentTimeBase(float time)
        {
            float t = time % 2f;
            if (t < 0f)
                t += 2f;
            return t <= 1f ? t : 2f - t;
        }

        /// <summary>
        /// Runs the action once the named permissions are held. Only Android asks for them; here
        /// they are always held, so the action runs at once.
        /// </summary>
        public static void CheckPermission(Action onGranted, string[] permissions)
        {
            if (onGranted != null)
                onGranted();
        }
    }
}
