/*
 * Bridges the game to Android Java code. It posts static Java calls onto the Android UI thread and
 * exposes public single-string methods that the Android side calls back into. The callbacks write
 * into DataManager. GetLogger stores a URL-escaped string returned from Java in a static field
 * that Logger reads later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NativeManager : MonoBehaviour 
{
    private static NativeManager _instance = null;
    public static NativeManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(NativeManager)) as NativeManager;
                if (_instance == null)
                {
                    GameObject go = new GameObject("NativeManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<NativeManager>();

                }
            }
            return _instance;
        }
    }

    static string NativeClassName = "com.honeydew.hdnative.hdnative";
    static string hdutilClassName = "com.honeydew.hdnative.hdnative";

    /// <summary>
    /// Gets the current activity through UnityPlayer, then queues a runnable on the Android UI
    /// thread. The runnable calls the static method with the application context as its only
    /// argument and hands the result to cb, so cb runs on that thread after this method has
    /// returned.
    /// </summary>
    static void runOnUIThread<T>(string className, string method, System.Action<T> cb)
    {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        var jc = new AndroidJavaClass(className);
        var app = activity.Call<AndroidJavaObject>("getApplicationContext");
        activity.Call("runOnUiThread", new AndroidJavaRunnable(
            () =>
            {
                cb(jc.CallStatic<T>(method, app));
            }
        ));
    }

    static void runOnUIThread(string className, System.Action<AndroidJavaClass, AndroidJavaObject> act)
    {
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        var jc = new AndroidJavaClass(className);
        var app = activity.Call<AndroidJavaObject>("getApplicationContext");
        activity.Call("runOnUiThread", new AndroidJavaRunnable(
            () =>
            {
                act(jc, app);
            }
        ));
    }

    public void Start()
    {
        
    }



    public void GcmTokenCallback(string token)
    {
        // A null or empty token is ignored, leaving any earlier mToken in place.
        if (!string.IsNullOrEmpty(token))
        {
            // 사용자 토큰 얻어오기 성공
            DataManager.instance.mToken = token;
        }
    }

    public void TodayRewardOn(string none)
    {
        // Call By Android
        if (SceneManager.GetActiveScene().name.Equals("Scene"))
        {
            // Acts only when the active scene is named Scene. Without a GM the button is skipped,
            // but both reward flags are still set. The string argument is not used.
            if (DataManager.instance.GM != null)
            {
            	DataManager.instance.GM.TodayRewardButtonObject.SetActive(true);
            }

            DataManager.instance.mTodayRewardFlag = true;
            DataManager.instance.mCouponPopupTodayRewardUseFlag = true;
        }
    }

    private static string m_logger;
    public static string Logger
    {
      get
        {
            return m_logger;
        }
    }

    public static void GetLogger()
    {
        // The Unity values are read here, before posting, and captured by the lambda. The Java
        // call then runs later on the UI thread, so Logger keeps its previous value, null at
        // first, until that call finishes.
        var dataPath = Application.dataPath;
        var log = HDLog.Log;
        var uniqueID = DataManager.instance.UniqueID;
        runOnUIThread("honeydew.com.hdutil.HDUtil", (jc, app) =>
        {
            m_logger = WWW.EscapeURL(jc.CallStatic<string>("SettingUp", app, dataPath, log, uniqueID));
        });
    }
}
