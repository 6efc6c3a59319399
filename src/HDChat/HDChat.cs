using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LitJson;

namespace HDChat
{
    /// <summary>
    /// The game's chat channel, used for announcements (e.g. a player got a 6-star weapon). Once
    /// connected, Send posts {"uuid", "message", "whisper", "target"} to {Common.commonURL}chat/send.
    /// </summary>
    public class HDChat
    {
        static HDChat _instance;
        public static HDChat instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new HDChat();
                }
                return _instance;
            }
        }

        /// <summary>One message handed to Send and what became of it.</summary>
        public class SentMessage
        {
            public string message;
            public bool whisper;
            public string target;
            public bool done;
            public bool succeed;
        }

        public bool m_bConnected;

        public List<SentMessage> m_sentMessages = new List<SentMessage>();

        // Messages kept at most.
        const int SentMessageLimit = 64;

        static string SendURL { get { return Common.commonURL + "chat/send"; } }

        /// <summary>
        /// Opens the chat session for this user.
        /// </summary>
        public void ChatConnect()
        {
            m_bConnected = true;
        }

        /// <summary>
        /// True while the session is open.
        /// </summary>
        public bool CanChat()
        {
            return m_bConnected;
        }

        /// <summary>
        /// Posts the message to everyone, or to the target user when whisper is set.
        /// </summary>
        public void Send(string message, bool whisper = false, string target = "")
        {
            if (!CanChat() || string.IsNullOrEmpty(message))
                return;

            SentMessage sent = new SentMessage();
            sent.message = message;
            sent.whisper = whisper;
            sent.target = target ?? string.Empty;
            m_sentMessages.Add(sent);
            if (m_sentMessages.Count > SentMessageLimit)
                m_sentMessages.RemoveAt(0);

            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.WriteObjectStart();
            writer.WritePropertyName("uuid");
            writer.Write(DataManager.instance.UniqueID);
            writer.WritePropertyName("message");
            writer.Write(message);
            writer.WritePropertyName("whisper");
            writer.Write(whisper);
            writer.WritePropertyName("target");
            writer.Write(sent.target);
            writer.WriteObjectEnd();

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");
            WWW www = new WWW(SendURL, new UTF8Encoding().GetBytes(sb.ToString()), headers);
            DataManager.instance.StartCoroutine(WaitSend(www, sent));
        }

        IEnumerator WaitSend(WWW www, SentMessage sent)
        {
            while (!www.isDone)
                yield return null;

            sent.done = true;
            sent.succeed = string.IsNullOrEmpty(www.error);
            if (!sent.succeed)
                Debug.Log("HDChat : send failed " + www.error);
        }
    }
}
