using System.Collections;
using UnityEngine;

/// <summary>
/// Game helpers kept on one object that lives across scenes: delayed callbacks, a timed camera
/// (or any object) move that reports its end through Complete, an arc value for rising damage
/// numbers, the user's id, and sizing sprites to their frames.
/// </summary>
public class Util : MonoBehaviour
{
    public delegate void CompleteDelegate();
    public delegate void WaitCompleteDelegate();

    static Util _instance;
    public static Util instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (Util)FindObjectOfType(typeof(Util));
                if (_instance == null)
                {
                    GameObject go = new GameObject("Util");
                    _instance = go.AddComponent<Util>();
                    DontDestroyOnLoad(go);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Called once when the current MoveToPosition ends, then cleared, so each move calls only the
    /// handlers added for it.
    /// </summary>
    public CompleteDelegate Complete;

    /// <summary>
    /// Calls the callback after the given seconds of game time.
    /// </summary>
    public void WaitAfterCallback(float seconds, WaitCompleteDelegate callback)
    {
        StartCoroutine(WaitAfter(seconds, callback));
    }

    IEnumerator WaitAfter(float seconds, WaitCompleteDelegate callback)
    {
        yield return new WaitForSeconds(seconds);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Moves the object's local position from start to end over the given seconds (eased in and
    /// out), then calls and clears Complete.
    /// </summary>
    public IEnumerator MoveToPosition(GameObject target, Vector3 start, Vector3 end, float seconds)
    {
        float elapsed = 0f;
        while (elapsed < seconds)
        {
            elapsed += Time.deltaTime;
            float t = seconds > 0f ? Mathf.Clamp01(elapsed / seconds) : 1f;
            t = t * t * (3f - 2f * t);
            if (target != null)
            {
                target.transform.localPosition = new Vector3(
                    start.x + (end.x - start.x) * t,
                    start.y + (end.y - start.y) * t,
                    start.z + (end.z - start.z) * t);
            }
            if (elapsed >= seconds)
            {
                break;
            }
            yield return null;
        }
        if (target != null)
        {
            target.transform.localPosition = end;
        }

        CompleteDelegate done = Complete;
        Complete = null;
        if (done != null)
        {
            done();
        }
    }

    /// <summary>
    /// An arc over duration seconds from startTime (real time): sin of the elapsed share of twice
    /// the angle in degrees, times height. With angle 90 it rises to height at half time and is
    /// back at 0 at the end; it stays at its end value afterwards.
    /// </summary>
    public double GetSin(float angle, float startTime, float height, float duration)
    {
        float progress = duration > 0f ? (Time.realtimeSinceStartup - startTime) / duration : 1f;
        if (progress < 0f)
        {
            progress = 0f;
        }
        if (progress > 1f)
        {
            progress = 1f;
        }
        double radians = progress * angle * 2.0 * System.Math.PI / 180.0;
        return System.Math.Sin(radians) * height;
    }

    /// <summary>
    /// The user's id given by the server at registration (empty before).
    /// </summary>
    public string GetUniqueID()
    {
        if (DataManager.instance == null || DataManager.instance.UniqueID == null)
        {
            return string.Empty;
        }
        return DataManager.instance.UniqueID;
    }

    /// <summary>
    /// Gives the sprite its own size, then scales it so its longer side is size less the margin
    /// share (0.1 leaves 10%).
    /// </summary>
    public static void PerfectRect(float size, UISprite sprite, float margin = 0f)
    {
        if (sprite == null)
        {
            return;
        }
        sprite.MakePixelPerfect();
        float longer = Mathf.Max(sprite.width, sprite.height);
        if (longer <= 0f)
        {
            return;
        }
        float scale = size * (1f - margin) / longer;
        sprite.width = Mathf.RoundToInt(sprite.width * scale);
        sprite.height = Mathf.RoundToInt(sprite.height * scale);
    }

    /// <summary>
    /// Gives the sprite its own size and fits the frame widget around it, larger by the margin
    /// share on each axis; so the sprite's name must be chosen first.
    /// </summary>
    public static void PerfectRectSetting(UIWidget frame, UISprite sprite, float margin)
    {
        if (frame == null || sprite == null)
        {
            return;
        }
        sprite.MakePixelPerfect();
        frame.width = Mathf.RoundToInt(sprite.width * (1f + margin));
        frame.height = Mathf.RoundToInt(sprite.height * (1f + margin));
    }
}
