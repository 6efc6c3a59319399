/*
 * Connects the Tapjoy SDK, opens Tapjoy and TNK offerwalls, and after an offerwall closes asks a
 * game server how much cash the player earned. Tapjoy dismissal, the AdPopcorn close handler and
 * returning to the app after a TNK offerwall all lead into requestRewards, which contacts a
 * per-network URL, parses the JSON reply and credits cash with a popup. Static flags hold state
 * between calls: one marks a reward request in flight, another remembers that the TNK list was
 * opened. A lazily created singleton component exists so Unity delivers OnApplicationPause. Init
 * must run before ShowTapjoy, since the placement is created there.
 */
using UnityEngine;
using System.Collections;

using TapjoyUnity;

using TnkAd;

using HDModel;
using DormeBex;
using HDTextLanguage;

namespace Model
{
    public class HDOfferwall : MonoBehaviour
    {
        private static bool m_bIsRequesting;
        private static bool m_adpopcornInitialized = false;
        private static bool m_tnkOfferwallShowing = false;

        public static bool PermissionCompleteFlag;

        private static TJPlacement TapjoyOfferwall = null;

        private static string ServerURL {
            get { return "https://offerwall-api.example/prod"; }
        }

        private static string TapjoyURL {
            get { return string.Format("{0}/offerwall/tapjoy", ServerURL); }
        }

        private static string AdpopcornURL {
            get { return string.Format("{0}/offerwall/adpopcorn/{1}", ServerURL, "stealer"); }
        }

        private static string TNKURL {
            get { return string.Format("{0}/offerwall/tapjoy", ServerURL);  }
        }

        public static void Init()
        {
            // Reading Instance forces the component to exist, so OnApplicationPause fires for the
            // TNK reward check.
            var instance = Instance;

            Debug.Log("C#: Try Tapjoy Connection");

			// Handlers are attached before Connect so an early connect success is not missed.
			TJPlacement.OnContentDismiss += OnTapjoyPlacementContentDismiss;
            Tapjoy.OnConnectSuccess += OnTapjoyConnectSuccess;

			Tapjoy.Connect("YOUR_TAPJOY_SDK_KEY");

            TapjoyOfferwall = TJPlacement.CreatePlacement("Offerwall");

            m_tnkOfferwallShowing = false;
        }

        public static void ShowTapjoy()
        {
            // Before Init the placement is null and this does nothing. If content is not ready,
            // this only starts a fetch, and the player must call again to see the wall.
            if (TapjoyOfferwall != null)
            {
                if (TapjoyOfferwall.IsContentReady())
                    TapjoyOfferwall.ShowContent();
                else
                    TapjoyOfferwall.RequestContent();
            }
        }

		static void OnTapjoyConnectSuccess()
        {
            Debug.Log("C#: Tapjoy Connection Success");
            // Ties Tapjoy activity to this player's unique ID before the first content request.
            Tapjoy.SetUserID(DataManager.instance.UniqueID);

            TapjoyOfferwall.RequestContent();
		}

        static void OnAdPopcornOfferwallClosed()
        {
            Debug.Log("C#: OnAdPopcornOfferwallClosed");

            DataManager.instance.StartCoroutine(requestRewards(AdpopcornURL));
        }

        static void OnTapjoyPlacementContentDismiss(TJPlacement placement)
        {
            // Fetching the next content now lets the next ShowTapjoy open the wall at once.
            placement.RequestContent();

            DataManager.instance.StartCoroutine(requestRewards(TapjoyURL));
        }

        /// <summary>
        /// Coroutines run on DataManager.instance because these methods are static. isPost true
        /// builds the request through HDPostParameter; false sends a GET with the access id as the
        /// uuid query value.
        /// </summary>
        static IEnumerator requestRewards(string URL, bool isPost = true)
        {
            // A call arriving while another request is in flight clears the flag and exits without
            // sending anything.
            if (m_bIsRequesting)
            {
                m_bIsRequesting = false;
                yield break;
            }

            m_bIsRequesting = true;

            WWW req = null;

            if (isPost) {
                HDPostParameter parameter = new HDPostParameter();
                req = parameter.MakeRequest(URL);
            } else {
                req = new WWW(string.Format("{0}?uuid={1}", URL, CloudSaveManager.GetAccessId()));
            }

            // Real time ignores Time.timeScale, so the wait is capped at 5 seconds even when the
            // game is paused.
            float st = Time.realtimeSinceStartup;

            while (!req.isDone && (Time.realtimeSinceStartup - st) < 5f)
            {
                yield return null;
            }

            if (req.error == null)
            {
                HDJson json = HDModel.HDJson.ParseJson(req.text);

                // Example: {"result":0,"rewards":50} adds 50 cash and shows the reward text
                // formatted with 50; a nonzero result or rewards of 0 changes nothing.
                if (json.HasKey("result") && json.GetInt32("result") == 0 )
                {
                    int rewards = json.GetInt32("rewards");

                    if ( rewards > 0)
                    {
                        DataManager.instance.addCash(rewards);
                        
                        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("OfferwalRewardText"), rewards), false, HDDefine.PopupAddType.Overlap);
                    }
                }
            }

            m_bIsRequesting = false;
        }

        public static void ShowTNK()
        {
            // The TNK list opens, and the flag is set, only inside the permission callback.
            HDUtil.CheckPermission(delegate () {
                m_tnkOfferwallShowing = true;
                Plugin.Instance.showAdList();
            }, new string[] { "android.permission.WRITE_EXTERNAL_STORAGE" });
        }

        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
            }
            else
            {
                // Only a resume, not a pause, triggers the check; the flag is cleared so later
                // resumes do not request again.
                if (m_tnkOfferwallShowing)
                {
                    DataManager.instance.StartCoroutine(requestRewards(TNKURL));

                    m_tnkOfferwallShowing = false;
                }
            }
        }

        private static HDOfferwall _instance;
        private static bool applicationIsQuitting = false;

        protected virtual void Initialize() {
        }

        public static HDOfferwall Instance
        {
            get
            {
                // After quit or destroy this returns null rather than building a new object during
                // teardown.
                if (applicationIsQuitting)
                {
                    return null;
                }

                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(HDOfferwall)) as HDOfferwall;
                    if (_instance == null)
                    {
                        // No component in the scene: a new GameObject named after the class gets
                        // one, then the Initialize hook runs.
                        _instance = new GameObject().AddComponent<HDOfferwall>();
                        _instance.gameObject.name = _instance.GetType().Name;
                        _instance.Initialize();
                    }
                }

                return _instance;
            }
        }

        public static bool HasInstance
        {
            get
            {
                return !IsDestroyed;
            }
        }

        /// <summary>
        /// Checks only the cached field and never creates an instance.
        /// </summary>
        public static bool IsDestroyed
        {
            get
            {
                if (_instance == null)
                    return true;
                return false;
            }
        }

        #region MonobehaviorCustomMethod

        protected virtual void OnDestroy() {
            // Also sets the quitting flag, so once this object is destroyed Instance returns null
            // for the rest of the run.
            _instance = null;
            applicationIsQuitting = true;
        }

        protected virtual void OnApplicationQuit() {
            _instance = null;
            applicationIsQuitting = true;
        }
        #endregion
    }
}
