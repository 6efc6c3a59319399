// Plain stand-in for the platform sign-in service (Google Play / Game Center), which is not rebuilt.
using UnityEngine;
using HDDefine;

namespace HDSocial
{
    /// <summary>
    /// Sign-in to the platform's game service (Google Play / Game Center). No service is reachable
    /// here: a login attempt signs the local player in (no account, nothing checked), so what the
    /// game puts behind sign-in runs; the leaderboard and achievement screens are not rebuilt.
    /// </summary>
    public class SocialManager
    {
        static SocialManager _instance;
        public static SocialManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SocialManager();
                }
                return _instance;
            }
        }

        /// <summary>True while signed in.</summary>
        public bool m_bLoginFlag;

        /// <summary>True once a sign-in attempt has finished, signed in or not.</summary>
        public bool m_bConnectCompleteFlag;

        public void Login(SocialType type)
        {
            Debug.Log("SocialManager : " + type + " signed in as the local player.");
            m_bLoginFlag = true;
            m_bConnectCompleteFlag = true;
        }

        public void ShowLeaderboard(SocialType type)
        {
            if (!m_bLoginFlag)
            {
                Login(type);
                return;
            }
            Debug.Log("SocialManager : show leaderboard " + type);
        }

        public void ShowAchievement(SocialType type)
        {
            if (!m_bLoginFlag)
            {
                Login(type);
                return;
            }
            Debug.Log("SocialManager : show achievements " + type);
        }
    }
}
