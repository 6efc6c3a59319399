/*
 * Sends HTTP requests through Unity's WWW class from coroutines on a single persistent
 * NetworkManager and reports results through callbacks instead of return values. DirectWeb_Request
 * makes a GET with up to three attempts and reports a LanviRexCode. Web_Request posts a
 * NetworkBase packet's body once and passes 0 or -1 to the packet's Receive. Web_DirectRequest
 * sends a GET whose result nobody reads. The two callback-based entry points check
 * Application.internetReachability first and fail at once when there is no network.
 */
using UnityEngine;
using System.Collections;
using System;
using HDModel;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace LanviRex
{
    public class NetworkManager : MonoBehaviour {
        private static NetworkManager _instance = null;
        /// <summary>
        /// Reuses a NetworkManager already in the scene, or creates one on a new GameObject that
        /// DontDestroyOnLoad keeps across scene loads.
        /// </summary>
        public static NetworkManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
                    if (_instance == null)
                    {
                        GameObject go = new GameObject("NetworkManager");
                        DontDestroyOnLoad(go);
                        _instance = go.AddComponent<NetworkManager>();

                    }
                }
                return _instance;
            }
        }


        public string DefaultURL = "https://api.gameserver.example/prod/";
        /// <summary>
        /// Holds only the most recent DirectWeb_Request callback; each coroutine copies it when it
        /// starts.
        /// </summary>
        private DirectNetworkCallBack callback = null;

        #region getNetwork using unity 5.2

        const long timeLimit = 10000;

        public void DirectWeb_Request(string getURL, DirectNetworkCallBack del)
        {
            callback = del;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // With no network the callback gets NotReachable before this method returns, and
                // no coroutine is started.
                callback(LanviRexCode.NotReachable, string.Empty);
                return;
            }
            StartCoroutine(getNetworkProcess(getURL));
        }

        IEnumerator getNetworkProcess(string getURL)
        {
            // StartCoroutine runs this body up to its first yield before DirectWeb_Request
            // returns. The copy therefore captures this request's callback even if a later call
            // overwrites the shared field.
            DirectNetworkCallBack requestCallback = callback;

            bool failed = false;
            // Each attempt that times out or reports an error is disposed and retried. The first
            // clean response goes to the callback with its text. Only after three failed attempts
            // does the callback get NetworkPoor, so the worst case waits through three full time
            // limits.
            for(int i=0; i < 3; ++i)
            {
                long lastTimeStamp = HDUtil.GetTickCount();
                failed = false;
                WWW getcurrentHandle = new WWW(getURL);
                while(!getcurrentHandle.isDone)
                {
                    if(HDUtil.GetTickCount() - lastTimeStamp >= timeLimit)
                    {
                        failed = true;
                        break;
                    }
                    yield return null;
                }
                if(failed == true || !string.IsNullOrEmpty(getcurrentHandle.error))
                {
                    getcurrentHandle.Dispose();
                }
                else
                {
                    requestCallback(LanviRexCode.NetworkSuccess, getcurrentHandle.text);
                    yield break;
                }
            }
            requestCallback(LanviRexCode.NetworkPoor, string.Empty);
            yield break;
        }
        #endregion

        public void Web_Request(NetworkBase requestPacket, bool isForced = false)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // With no network the packet is marked finished and unsuccessful, and Receive gets
                // -1 with empty text and error without any request being sent.
                requestPacket.m_bIsFinished = true;
                requestPacket.m_bIsSuccess = false;
                if (requestPacket != null)
                {
                    requestPacket.Receive(-1, string.Empty, string.Empty);
                }
                return;
            }
            StartCoroutine(SendPacket(requestPacket.GetURL(), requestPacket));
        }

        IEnumerator SendPacket(string URL, NetworkBase baseData)
        {
            string data = baseData.Request();
            UTF8Encoding encoding = new UTF8Encoding();
            Dictionary<string, string> header = new Dictionary<string, string>();

            header.Add("Content-Type", "text/json");
            
            Debug.Log("SendPacket : URL : " + URL);
            
            // Passing the UTF-8 bytes of the packet's Request string as body data makes WWW send a
            // POST with the JSON content type header.
            WWW sendWWW = new WWW(URL, encoding.GetBytes(data), header);
            // The 5 second limit adds Time.deltaTime each frame, so it follows Time.timeScale. A
            // timeout is not retried; Receive gets -1.
            float timer = 0;
            bool failed = false;

            while (!sendWWW.isDone)
            {
                if (timer > 5f) // 5 SEC
                {
                    failed = true;
                    break;
                }
                timer += Time.deltaTime;
                yield return null;
            }

            if (failed)
            {
                if (sendWWW == null)
                {
                    baseData.Receive(-1, string.Empty, string.Empty);
                    yield break;
                }
                sendWWW.Dispose();

                baseData.Receive(-1, string.Empty, string.Empty);
                yield break;
            }

            // Status 0 is given only when WWW reports no error. On an error, Receive still gets
            // the response text and the error string, with -1.
            if (string.IsNullOrEmpty(sendWWW.error))
            {
                // 성공
                if (baseData != null)
                {
                    baseData.Receive(0, sendWWW.text, sendWWW.error);
                }
            }
            else
            {
                // 실패!

                if (baseData != null)
                {
                    baseData.Receive(-1, sendWWW.text, sendWWW.error);
                }

            }
        }

        public void Web_DirectRequest(string URL)
        {
            StartCoroutine(SendDirectPacket(URL));
        }

        /// <summary>
        /// Nothing receives the response. A timeout only logs and disposes the handle, and errors
        /// are not reported at all.
        /// </summary>
        IEnumerator SendDirectPacket(string URL)
        {
            WWW sendWWW = new WWW(URL);
            float timer = 0;
            bool failed = false;
            while (!sendWWW.isDone)
            {
                if (timer > 5f) // 5 SEC
                {
                    failed = true;
                    break;
                }
                timer += Time.deltaTime;
                yield return null;
            }

            if (failed)
            {
                Debug.Log("Examplesoft Error");
                sendWWW.Dispose();
            }
        }
    }
}
