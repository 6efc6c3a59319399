using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

namespace HDModel
{
    /// <summary>
    /// Keeps a copy of the save data on the game server, keyed by the user's id (the cloud id).
    /// SaveRequest posts the save blob to {Common.commonURL}cloud/save; LoadRequest reads it back
    /// from {Common.commonURL}cloud/load. Each reports through its callback once the server answers.
    /// </summary>
    public static class CloudSaveManager
    {
        public delegate void SaveResult(bool succeed);
        public delegate void LoadResult(bool succeed, byte[] data);

        /// <summary>Called with the outcome of each SaveRequest.</summary>
        public static SaveResult SaveResultCallback;

        /// <summary>Called with the outcome and the saved blob of each LoadRequest.</summary>
        public static LoadResult LoadResultCallback;

        static string SaveURL { get { return Common.commonURL + "cloud/save"; } }
        static string LoadURL { get { return Common.commonURL + "cloud/load"; } }

        /// <summary>
        /// The id the cloud copy is kept under: the user's id.
        /// </summary>
        public static string GetAccessId()
        {
            if (DataManager.instance == null || string.IsNullOrEmpty(DataManager.instance.UniqueID))
                return string.Empty;
            return DataManager.instance.UniqueID;
        }

        /// <summary>
        /// Sends the blob as {"uuid", "data" (Base64), "size"}; the server answers {"result": 0}
        /// when it kept it.
        /// </summary>
        public static void SaveRequest(byte[] data)
        {
            string id = GetAccessId();
            if (string.IsNullOrEmpty(id) || data == null)
            {
                ReportSave(false);
                return;
            }

            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("uuid");
            writer.Write(id);
            writer.WritePropertyName("data");
            writer.Write(Convert.ToBase64String(data));
            writer.WritePropertyName("size");
            writer.Write(data.Length);
            writer.WriteObjectEnd();

            byte[] body = new UTF8Encoding().GetBytes(sb.ToString());
            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");

            WWW www = new WWW(SaveURL, body, headers);
            DataManager.instance.StartCoroutine(WaitSave(www));
        }

        /// <summary>
        /// Asks for the blob kept under the user's id; the server answers {"result": 0, "data":
        /// Base64} when it has one.
        /// </summary>
        public static void LoadRequest()
        {
            string id = GetAccessId();
            if (string.IsNullOrEmpty(id))
            {
                ReportLoad(false, null);
                return;
            }

            WWW www = new WWW(string.Format("{0}?uuid={1}", LoadURL, WWW.EscapeURL(id)));
            DataManager.instance.StartCoroutine(WaitLoad(www));
        }

        static IEnumerator WaitSave(WWW www)
        {
            while (!www.isDone)
                yield return null;

            bool succeed = false;
            if (string.IsNullOrEmpty(www.error))
            {
                HDJson json = HDJson.ParseJson(www.text);
                succeed = json.HasKey("result") && json.GetInt32("result") == 0;
            }
            else
            {
                Debug.Log("CloudSave : save failed " + www.error);
            }
            ReportSave(succeed);
        }

        static IEnumerator WaitLoad(WWW www)
        {
            while (!www.isDone)
                yield return null;

            bool succeed = false;
            byte[] data = null;
            if (string.IsNullOrEmpty(www.error))
            {
                HDJson json = HDJson.ParseJson(www.text);
                if (json.HasKey("result") && json.GetInt32("result") == 0 && json.HasKey("data"))
                {
                    try
                    {
                        data = Convert.FromBase64String(json.GetString("data"));
                        succeed = data.Length > 0;
                    }
                    catch (FormatException)
                    {
                        data = null;
                    }
                }
            }
            else
            {
                Debug.Log("CloudSave : load failed " + www.error);
            }
            ReportLoad(succeed, succeed ? data : null);
        }

        static void ReportSave(bool succeed)
        {
            if (SaveResultCallback != null)
                SaveResultCallback(succeed);
        }

        static void ReportLoad(bool succeed, byte[] data)
        {
            if (LoadResultCallback != null)
                LoadResultCallback(succeed, data);
        }
    }
}
