/*
 * Builds Slack-style messages that report the player's account, currency and ad counters, and
 * returns Unity WWW requests that post them. A caller may first add extra key-value pairs with
 * addParam, then calls one of the push methods. Each push method writes those pairs, then a fixed
 * set of fields read from DataManager and other shared singletons, as backtick-tagged lines in one
 * text block. JsonEscape escapes that block, and the method wraps it in a hand-built JSON payload
 * with an attachments array. Four methods send the payload as a UTF-8 JSON body to a webhook,
 * while PushVoc posts it as a form field with binary data to a separate endpoint.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

namespace Model
{
    /// <summary>
    /// One instance keeps its added parameters for its whole life, and every push method reuses
    /// them. Nothing in the class removes entries, so a pair added once appears in every later
    /// message from the same instance.
    /// </summary>
    public class Slack
    {
        /// <summary>
        /// The name of the chosen value is added after a fixed sender name in the username and
        /// fallback fields, so Channel.Log produces a label ending in " Log".
        /// </summary>
        public enum Channel
        {
            VOC,
            Log,
            Abusing,
            Server,
            
        }

        #region Vars
        /// <summary>
        /// Keys must be unique per instance, because addParam uses Dictionary.Add, which throws
        /// ArgumentException when the same key is added a second time.
        /// </summary>
        private Dictionary<string, string> m_param;
        #endregion

        #region URLS
        /// <summary>
        /// Push chooses VOCUrl, LOGUrl or serverURL by channel, while PushAbusing and LogPush
        /// always post to ABUSINGUrl.
        /// </summary>
        private readonly string VOCUrl = "https://hooks.slack.com/services/VOC_WEBHOOK_PLACEHOLDER";
        private readonly string LOGUrl = "https://hooks.slack.com/services/LOG_WEBHOOK_PLACEHOLDER";
        private readonly string ABUSINGUrl = "https://hooks.slack.com/services/ABUSING_WEBHOOK_PLACEHOLDER";
        private readonly string serverURL = "https://hooks.slack.com/services/SERVER_WEBHOOK_PLACEHOLDER";
        #endregion

        public Slack()
        {
            m_param = new Dictionary<string, string>();
        }

        /// <summary>
        /// A duplicate key throws, and a null key throws ArgumentNullException. A null value is
        /// allowed and is written as empty text when AppendFormat formats it.
        /// </summary>
        public void addParam(string key, string value)
        {
            m_param.Add(key, value);
        }

        /// <summary>
        /// Turns a string into the inside of a JSON string literal, so that quotes, backslashes and
        /// line breaks in the report cannot end the literal early. A null input returns an empty
        /// string, so a null Message produces an empty title.
        /// </summary>
        private static string JsonEscape(string s)
        {
            if (s == null) return string.Empty;
            // The output is at least as long as the input, so the input length is a lower bound
            // for the builder's capacity.
            StringBuilder e = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': e.Append("\\\""); break;
                    case '\\': e.Append("\\\\"); break;
                    case '\n': e.Append("\\n"); break;
                    case '\r': e.Append("\\r"); break;
                    case '\t': e.Append("\\t"); break;
                    default:
                        if (c < ' ') e.AppendFormat("\\u{0:x4}", (int)c);
                        else e.Append(c);
                        break;
                }
            }
            return e.ToString();
        }
        
        /// <summary>
        /// Builds a report titled with Message and posts it as a JSON body to the webhook matched
        /// to the channel. It is the only method that adds a Stage line, and that line always holds
        /// 0. It has no Version, Used Gem or Consumed Gem line.
        /// </summary>
        public WWW Push(Channel channel, string Message)
        {
            StringBuilder sb = new StringBuilder();
            // Caller-added pairs come first, each written as "`[key]` : value" on its own line.
            // The backticks show as inline code because mrkdwn_in lists the text field.
            foreach (KeyValuePair<string, string> p in m_param)
            {
                sb.AppendFormat("`[{0}]` : {1}\n", p.Key, p.Value);
            }

            sb.AppendFormat("`[{0}]` : {1}\n", "Stage", 0);
            // The total is truncated to an int and shown as the quotient and remainder of division
            // by 60. For example, 125 becomes "2:5", and the remainder is not zero-padded.
            var playTime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            sb.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playTime / 60, playTime % 60);
            sb.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            // The os value is the same fixed literal in every push method.
            sb.AppendFormat("`[{0}]` : {1}\n", "os", "and");
            sb.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            sb.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            sb.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            sb.AppendFormat("`[AD Count]` : {0}\n", DataManager.instance.bannerAdCount);
            sb.AppendFormat("`[VIDEO AD Count]` : {0}\n", DataManager.instance.VideoADCount);
            sb.AppendFormat("`[Get AD Gem]` : {0}\n", DataManager.instance.GetADCash);
            sb.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            sb.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());
            // A NickName line is added only when a nickname is set, so the block has no empty
            // NickName entry.
            if(string.IsNullOrEmpty(DataManager.instance.mNickName) == false)
            {
                sb.AppendFormat("`[NickName]` : {0}\n", DataManager.instance.mNickName);
            }
            sb.AppendFormat("`[AbusingCount]` : {0}\n", DataManager.instance.sAbusingCount.Value);
            sb.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            sb.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            sb.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);
            sb.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());

            sb.AppendFormat("`[IJ]` : {0}\n", DataManager.instance.ijCount.Value);
            sb.AppendFormat("`[SP]` : {0}\n", DataManager.instance.spCount.Value);
            sb.AppendFormat("`[PC]` : {0}\n", DataManager.instance.pcCount.Value);

            // The Log entry is written last here and is formatted by AppendFormat from whatever
            // NativeManager.Logger returns.
            sb.AppendFormat("`[Log]` : {0}\n", NativeManager.Logger);
            
            // The finished block is escaped once when it is inserted into the attachment.
            var pretext = sb.ToString();
            
            // The attachments array holds a single object with fallback, text, title and
            // mrkdwn_in. The text field is escaped so its newlines become \n inside the JSON
            // string.
            StringBuilder sb2 = new StringBuilder();
            sb2.Append("[{");
            sb2.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "stealerg", channel.ToString());
            sb2.AppendFormat("\"{0}\":\"{1}\",", "text", JsonEscape(pretext));
            sb2.AppendFormat("\"{0}\":\"{1}\",", "title", JsonEscape(Message));
            sb2.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");
            sb2.Append("}]");

            // The outer object carries the username label and the attachments array. The array is
            // inserted without escaping because it is already JSON.
            StringBuilder sb3 = new StringBuilder();
            sb3.Append("{");
            sb3.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "stealerg", channel.ToString());
            sb3.AppendFormat("\"{0}\":{1}", "attachments", sb2.ToString());
            sb3.Append("}");
            
            string msg = sb3.ToString();
            Dictionary<string, string> headers = new Dictionary<string, string>();
            UTF8Encoding encoding = new UTF8Encoding();
            // The UTF-8 bytes match the charset named in the Content-Type header that follows.
            byte[] body = encoding.GetBytes(msg);
            headers.Add("Content-Type", "application/json; charset=utf-8");

            // The webhook field is chosen to match the channel value.
            var slackURL = string.Empty;
            switch(channel)
            {
                case Channel.VOC:
                    slackURL = VOCUrl;
                    break;
                case Channel.Log:
                    slackURL = LOGUrl;
                    break;
                case Channel.Server:
                    slackURL = serverURL;
                    break;
            }

            // Passing a body makes WWW send a POST with the given headers.
            WWW www = new WWW(slackURL, body, headers);
            return www;
        }

        /// <summary>
        /// Builds a feedback report with Message as the title. Unlike Push, it adds Version and
        /// Used Gem lines and has no Stage or AbusingCount line. The JSON goes into the "json"
        /// field of a form, the caller's bytes go into the "data" field, and the form is posted to
        /// a fixed endpoint that is not one of the webhook fields. The channel only changes the
        /// labels.
        /// </summary>
        public WWW PushVoc(Channel channel, string Message, byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in m_param)
            {
                sb.AppendFormat("`[{0}]` : {1}\n", p.Key, p.Value);
            }

            var playTime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            sb.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playTime / 60, playTime % 60);
            sb.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            sb.AppendFormat("`[{0}]` : {1}\n", "Version", Common.Version);
            sb.AppendFormat("`[{0}]` : {1}\n", "os", "and");
            sb.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            sb.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            sb.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            sb.AppendFormat("`[Used Gem]` : {0}\n", DataManager.instance.sUseTotalMagicStone.Value);
            sb.AppendFormat("`[AD Count]` : {0}\n", DataManager.instance.bannerAdCount);
            sb.AppendFormat("`[VIDEO AD Count]` : {0}\n", DataManager.instance.VideoADCount);
            sb.AppendFormat("`[Get AD Gem]` : {0}\n", DataManager.instance.GetADCash);
            sb.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            sb.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());
            if (string.IsNullOrEmpty(DataManager.instance.mNickName) == false)
            {
                sb.AppendFormat("`[NickName]` : {0}\n", DataManager.instance.mNickName);
            }
            sb.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            sb.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            sb.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);
            sb.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());

            sb.AppendFormat("`[IJ]` : {0}\n", DataManager.instance.ijCount.Value);
            sb.AppendFormat("`[SP]` : {0}\n", DataManager.instance.spCount.Value);
            sb.AppendFormat("`[PC]` : {0}\n", DataManager.instance.pcCount.Value);

            sb.AppendFormat("`[Log]` : {0}\n", NativeManager.Logger);

            var pretext = sb.ToString();

            StringBuilder sb2 = new StringBuilder();
            sb2.Append("[{");
            sb2.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "stealerg", channel.ToString());
            sb2.AppendFormat("\"{0}\":\"{1}\",", "text", JsonEscape(pretext));
            sb2.AppendFormat("\"{0}\":\"{1}\",", "title", JsonEscape(Message));
            sb2.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");
            sb2.Append("}]");

            StringBuilder sb3 = new StringBuilder();
            sb3.Append("{");
            sb3.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "stealerg", channel.ToString());
            sb3.AppendFormat("\"{0}\":{1}", "attachments", sb2.ToString());
            sb3.Append("}");

            // No headers dictionary is built here, because the form supplies its own content type
            // and body.
            WWWForm form = new WWWForm();
            form.AddField("json", sb3.ToString());
            form.AddBinaryData("data", data);

            string url = "https://voc-api.example/dev/voc/";
            // Constructing WWW with a form sends a POST of that form.
            WWW www = new WWW(url, form);
            return www;
        }

        /// <summary>
        /// Builds a report with no caller message and no title, and always posts it to ABUSINGUrl
        /// whatever channel is passed. The channel only names the sender. It lists both
        /// AbusingCount and Consumed Gem, which holds the running total of used gems.
        /// </summary>
        public WWW PushAbusing(Channel channel)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in m_param)
            {
                sb.AppendFormat("`[{0}]` : {1}\n", p.Key, p.Value);
            }
            
            var playTime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            sb.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playTime / 60, playTime % 60);
            sb.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            sb.AppendFormat("`[{0}]` : {1}\n", "Version", Common.Version);
            sb.AppendFormat("`[{0}]` : {1}\n", "os", "and");
            sb.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            sb.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            sb.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            sb.AppendFormat("`[Consumed Gem]` : {0}\n", DataManager.instance.sUseTotalMagicStone.Value);
            sb.AppendFormat("`[AD Count]` : {0}\n", DataManager.instance.bannerAdCount);
            sb.AppendFormat("`[VIDEO AD Count]` : {0}\n", DataManager.instance.VideoADCount);
            sb.AppendFormat("`[Get AD Gem]` : {0}\n", DataManager.instance.GetADCash);
            sb.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            sb.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());
            if (string.IsNullOrEmpty(DataManager.instance.mNickName) == false)
            {
                sb.AppendFormat("`[NickName]` : {0}\n", DataManager.instance.mNickName);
            }
            sb.AppendFormat("`[AbusingCount]` : {0}\n", DataManager.instance.sAbusingCount.Value);
            sb.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            sb.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            sb.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);
            sb.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());


            sb.AppendFormat("`[IJ]` : {0}\n", DataManager.instance.ijCount.Value);
            sb.AppendFormat("`[SP]` : {0}\n", DataManager.instance.spCount.Value);
            sb.AppendFormat("`[PC]` : {0}\n", DataManager.instance.pcCount.Value);

            sb.AppendFormat("`[Log]` : {0}\n", NativeManager.Logger);

            var pretext = sb.ToString();

            StringBuilder sb2 = new StringBuilder();
            sb2.Append("[{");
            sb2.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "stealerg", channel.ToString());
            sb2.AppendFormat("\"{0}\":\"{1}\",", "text", JsonEscape(pretext));
            sb2.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");
            // This closes the first attachment and opens a second one with no fields, so the array
            // reads [{...}, {}].
            sb2.Append("}, {");
            sb2.Append("}]");

            StringBuilder sb3 = new StringBuilder();
            sb3.Append("{");
            sb3.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "stealerg", channel.ToString());
            sb3.AppendFormat("\"{0}\":{1},", "attachments", sb2.ToString());
            // A top-level text field carries the player's UniqueID, and Slack shows it as the
            // message line above the attachments.
            sb3.AppendFormat("\"text\":\"{0}\"", DataManager.instance.UniqueID);
            sb3.Append("}");

            string msg = sb3.ToString();
            Dictionary<string, string> headers = new Dictionary<string, string>();
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] body = encoding.GetBytes(msg);
            headers.Add("Content-Type", "application/json; charset=utf-8");

            // The abuse webhook is used for every channel value.
            var slackURL = ABUSINGUrl;

            WWW www = new WWW(slackURL, body, headers);
            return www;
        }
        
        /// <summary>
        /// Builds a report of one item purchase or draw. The caller supplies the name, type, item
        /// index, item name and cost. The usingCost argument appears as Consumed Gem, while Used
        /// Gem shows the stored running total, so both one cost and the total are visible. The
        /// sender label is the literal "Gamble", whatever channel is passed.
        /// </summary>
        public WWW PushGetItem(Channel channel, string Name, string type, int Itemindex, string ItemName, int usingCost)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in m_param)
            {
                sb.AppendFormat("`[{0}]` : {1}\n", p.Key, p.Value);
            }

            var playTime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            sb.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playTime / 60, playTime % 60);
            sb.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            sb.AppendFormat("`[{0}]` : {1}\n", "Version", Common.Version);
            sb.AppendFormat("`[{0}]` : {1}\n", "os", "and");
            sb.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            sb.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            sb.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            sb.AppendFormat("`[Used Gem]` : {0}\n", DataManager.instance.sUseTotalMagicStone.Value);
            // Consumed Gem is the cost of this single action, taken from the argument rather than
            // from DataManager.
            sb.AppendFormat("`[Consumed Gem]` : {0}\n", usingCost);
            sb.AppendFormat("`[AD Count]` : {0}\n", DataManager.instance.bannerAdCount);
            sb.AppendFormat("`[VIDEO AD Count]` : {0}\n", DataManager.instance.VideoADCount);
            sb.AppendFormat("`[Get AD Gem]` : {0}\n", DataManager.instance.GetADCash);
            sb.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            sb.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());
            sb.AppendFormat("`[AbusingCount]` : {0}\n", DataManager.instance.sAbusingCount.Value);
            sb.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            sb.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            sb.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);

            // NickName here is the Name argument, not the stored nickname, and it is written even
            // when empty.
            sb.AppendFormat("`[NickName]` : {0}\n", Name);
            sb.AppendFormat("`[Type]` : {0}\n", type);
            sb.AppendFormat("`[ItemIndex]` : {0}\n", Itemindex);
            sb.AppendFormat("`[ItemName]` : {0}\n", ItemName);

            // In this method the Code and counter lines follow the item fields.
            sb.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());
            sb.AppendFormat("`[IJ]` : {0}\n", DataManager.instance.ijCount.Value);
            sb.AppendFormat("`[SP]` : {0}\n", DataManager.instance.spCount.Value);
            sb.AppendFormat("`[PC]` : {0}\n", DataManager.instance.pcCount.Value);

            sb.AppendFormat("`[Log]` : {0}\n", NativeManager.Logger);
            
            var pretext = sb.ToString();

            StringBuilder sb2 = new StringBuilder();
            sb2.Append("[{");
            // The fallback and username use the fixed "Gamble" label in place of a channel name.
            sb2.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "stealerg", "Gamble");
            sb2.AppendFormat("\"{0}\":\"{1}\",", "text", JsonEscape(pretext));
            sb2.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");
            // As in PushAbusing, an empty second attachment object follows the first.
            sb2.Append("}, {");
            sb2.Append("}]");

            StringBuilder sb3 = new StringBuilder();
            sb3.Append("{");
            sb3.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "stealerg", "Gamble");
            sb3.AppendFormat("\"{0}\":{1},", "attachments", sb2.ToString());
            // UniqueID again appears as the top-level message text.
            sb3.AppendFormat("\"text\":\"{0}\"", DataManager.instance.UniqueID);
            sb3.Append("}");

            string msg = sb3.ToString();
            Dictionary<string, string> headers = new Dictionary<string, string>();
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] body = encoding.GetBytes(msg);
            headers.Add("Content-Type", "application/json; charset=utf-8");

            // This webhook is a local literal rather than one of the class's URL fields.
            var slackURL = "https://hooks.slack.com/services/GAMBLE_WEBHOOK_PLACEHOLDER";

            WWW www = new WWW(slackURL, body, headers);
            return www;
        }
        
        /// <summary>
        /// Builds a report labelled by the locale argument, which appears both as the Type line and
        /// as the suffix of the username and fallback. The report is posted to ABUSINGUrl.
        /// </summary>
        public WWW LogPush(string locale)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in m_param)
            {
                sb.AppendFormat("`[{0}]` : {1}\n", p.Key, p.Value);
            }
            
            // The Type line comes directly after the caller's pairs, before play time.
            sb.AppendFormat("`[{0}]` : {1}\n", "Type", locale);

            // Play time is formatted the same way as in the other methods, minutes and seconds
            // with no padding, so 61 gives "1:1".
            var playTime = (int)DataManager.instance.sTotalPlayLongTime.Value;
            sb.AppendFormat("`[{0}]` : {1}:{2}\n", "PlayTime", playTime / 60, playTime % 60);
            sb.AppendFormat("`[{0}]` : {1}\n", "AppVersion", Application.version);
            sb.AppendFormat("`[{0}]` : {1}\n", "Version", Common.Version);
            sb.AppendFormat("`[{0}]` : {1}\n", "os", "and");
            sb.AppendFormat("`[Now Gem]` : {0}\n", DataManager.instance.sCash.Value);
            sb.AppendFormat("`[Buy Gem]` : {0}\n", DataManager.instance.sBuyTotalMagicStone.Value);
            sb.AppendFormat("`[Get Gem]` : {0}\n", DataManager.instance.sGetTotalMagicStone.Value);
            sb.AppendFormat("`[Consumed Gem]` : {0}\n", DataManager.instance.sUseTotalMagicStone.Value);
            sb.AppendFormat("`[AD Count]` : {0}\n", DataManager.instance.bannerAdCount);
            sb.AppendFormat("`[VIDEO AD Count]` : {0}\n", DataManager.instance.VideoADCount);
            sb.AppendFormat("`[Get AD Gem]` : {0}\n", DataManager.instance.GetADCash);
            sb.AppendFormat("`[UUID]` : {0}\n", DataManager.instance.UniqueID);
            sb.AppendFormat("`[CloudId]` : {0}\n", HDModel.CloudSaveManager.GetAccessId());
            // The NickName line is skipped when no nickname is stored.
            if (string.IsNullOrEmpty(DataManager.instance.mNickName) == false)
            {
                sb.AppendFormat("`[NickName]` : {0}\n", DataManager.instance.mNickName);
            }
            sb.AppendFormat("`[AbusingCount]` : {0}\n", DataManager.instance.sAbusingCount.Value);
            sb.AppendFormat("`[Token]` : {0}\n", DataManager.instance.mServerConfirmToken);
            sb.AppendFormat("`[ActionCount]` : {0}\n", DataManager.instance.sActionCount.Value);
            sb.AppendFormat("`[Country]` : {0}\n", DataManager.instance.mCountryCode);
            sb.AppendFormat("`[Code]` : {0}\n", HDAppCheck.GetCode());
            // Here the Log entry comes before the IJ, SP and PC counters, which close the block.
            sb.AppendFormat("`[Log]` : {0}\n", NativeManager.Logger);

            sb.AppendFormat("`[IJ]` : {0}\n", DataManager.instance.ijCount.Value);
            sb.AppendFormat("`[SP]` : {0}\n", DataManager.instance.spCount.Value);
            sb.AppendFormat("`[PC]` : {0}\n", DataManager.instance.pcCount.Value);
            
            var pretext = sb.ToString();

            StringBuilder sb2 = new StringBuilder();
            sb2.Append("[{");
            // The locale string is inserted into fallback and username without JsonEscape.
            sb2.AppendFormat("\"{0}\":\"{1} {2}\",", "fallback", "stealerg", locale);
            sb2.AppendFormat("\"{0}\":\"{1}\",", "text", JsonEscape(pretext));
            sb2.AppendFormat("\"{0}\":{1}", "mrkdwn_in", "[\"text\"]");
            // The attachments array again ends with an empty object after the report.
            sb2.Append("}, {");
            sb2.Append("}]");

            StringBuilder sb3 = new StringBuilder();
            sb3.Append("{");
            sb3.AppendFormat("\"{0}\":\"{1} {2}\",", "username", "stealerg", locale);
            sb3.AppendFormat("\"{0}\":{1},", "attachments", sb2.ToString());
            // The top-level text is the player's UniqueID, as in PushAbusing.
            sb3.AppendFormat("\"text\":\"{0}\"", DataManager.instance.UniqueID);
            sb3.Append("}");

            string msg = sb3.ToString();
            Dictionary<string, string> headers = new Dictionary<string, string>();
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] body = encoding.GetBytes(msg);
            headers.Add("Content-Type", "application/json; charset=utf-8");

            var slackURL = ABUSINGUrl;

            // The returned WWW is already sending, so the caller only needs to wait for it or
            // check its error text.
            WWW www = new WWW(slackURL, body, headers);
            return www;
        }
    }
}
