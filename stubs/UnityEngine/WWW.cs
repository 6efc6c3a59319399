// Stands in for the Unity engine (UnityEngine.WWW, WWWForm): real HTTP through HttpClient, always to
// the base address EngineSettings.ServerUrl (GAME_SERVER_URL), keeping the URL's path and query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> s_pending = new List<WWW>();

        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        readonly Task m_task;
        volatile bool m_done;
        volatile bool m_finished;
        byte[] m_bytes = new byte[0];
        string m_error;

        public string url { get; }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        // A body makes it a POST, as in Unity.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            // Unity's WWW also loads file: and jar: URLs; this stub answers every absolute URL
            // that is not HTTP or HTTPS with the error "Unsupported URL", done at once.
            if (!IsHttp(url))
            {
                // jar:, file: and other local schemes: there is no package to read here.
                m_error = "Unsupported URL";
                m_done = true;
                m_task = Task.CompletedTask;
                return;
            }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
            if (postData != null) request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            lock (s_pending) s_pending.Add(this);
            m_task = Send(request);
        }

        static bool IsHttp(string url)
        {
            return !Uri.TryCreate(url, UriKind.Absolute, out Uri u) || u.Scheme == Uri.UriSchemeHttp || u.Scheme == Uri.UriSchemeHttps;
        }

        // The server stand-in's base address with the URL's path and query.
        static Uri Redirect(string url)
        {
            string pathAndQuery = Uri.TryCreate(url, UriKind.Absolute, out Uri u) ? u.PathAndQuery : "/" + (url ?? "").TrimStart('/');
            return new Uri(EngineSettings.ServerUrl.TrimEnd('/') + pathAndQuery);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_client.SendAsync(request, m_cancel.Token).ConfigureAwait(false))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (OperationCanceledException) { m_error = "Request aborted"; }
            catch (Exception e) { m_error = e.InnerException?.Message ?? e.Message; }
            finally
            {
                request.Dispose();
                m_finished = true;
            }
        }

        public bool isDone { get { return m_done; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!m_done) return "";
                byte[] b = m_bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public void Dispose()
        {
            if (!m_done) m_cancel.Cancel();
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s ?? ""); }

        // The frame loop waits for requests in flight, so a request is done by the next frame and,
        // as in Unity, never in the frame that made it.
        internal static void WaitForPending()
        {
            WWW[] pending;
            lock (s_pending) pending = s_pending.ToArray();
            Task[] tasks = new Task[pending.Length];
            for (int i = 0; i < tasks.Length; i++) tasks[i] = pending[i].m_task;
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(35));
            foreach (WWW w in pending)
            {
                if (!w.m_finished) continue;
                w.m_done = true;
                lock (s_pending) s_pending.Remove(w);
            }
        }

        internal static void Clear()
        {
            WWW[] all;
            lock (s_pending) { all = s_pending.ToArray(); s_pending.Clear(); }
            foreach (WWW w in all) w.Dispose();
        }
    }

    // Text fields only: url-encoded; with binary data: multipart/form-data.
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        readonly List<(string name, byte[] data, string fileName, string mimeType)> m_files = new List<(string, byte[], string, string)>();
        readonly string m_boundary = "----WWWForm" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_files.Add((fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", m_files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_boundary + "\"" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                if (m_files.Count == 0)
                {
                    List<string> pairs = new List<string>();
                    foreach (KeyValuePair<string, string> f in m_fields) pairs.Add(WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(f.Value));
                    return Encoding.UTF8.GetBytes(string.Join("&", pairs));
                }
                MemoryStream ms = new MemoryStream();
                void Write(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                foreach (KeyValuePair<string, string> f in m_fields)
                {
                    Write("--" + m_boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n");
                    Write("Content-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
                }
                foreach (var file in m_files)
                {
                    Write("--" + m_boundary + "\r\nContent-Type: " + file.mimeType + "\r\n");
                    Write("Content-Disposition: form-data; name=\"" + file.name + "\"; filename=\"" + file.fileName + "\"\r\n\r\n");
                    ms.Write(file.data, 0, file.data.Length);
                    Write("\r\n");
                }
                Write("--" + m_boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }
}
