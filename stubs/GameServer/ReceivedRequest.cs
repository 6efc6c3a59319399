// Stands in for the game's server: one request as the server stand-in received it, kept for tests.
using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace GameServer
{
    public sealed class ReceivedRequest
    {
        public string Method { get; }
        /// <summary>The path with repeated slashes folded and no trailing slash ("/profiles/nick").</summary>
        public string Path { get; }
        /// <summary>Path and query exactly as sent.</summary>
        public string RawUrl { get; }
        /// <summary>The query without its '?', as sent.</summary>
        public string Query { get; }
        public string ContentType { get; }
        public byte[] BodyBytes { get; }
        public string Body { get; }
        public NameValueCollection QueryValues { get; }

        public ReceivedRequest(string method, string rawUrl, string contentType, byte[] body)
        {
            Method = method;
            RawUrl = rawUrl ?? "/";
            int q = RawUrl.IndexOf('?');
            Query = q < 0 ? "" : RawUrl.Substring(q + 1);
            Path = NormalizePath(q < 0 ? RawUrl : RawUrl.Substring(0, q));
            ContentType = contentType ?? "";
            BodyBytes = body ?? new byte[0];
            Body = Encoding.UTF8.GetString(BodyBytes);
            QueryValues = HttpUtility.ParseQueryString(Query);
        }

        /// <summary>A query value, or "" when absent.</summary>
        public string QueryValue(string key)
        {
            return QueryValues[key] ?? "";
        }

        /// <summary>A text field of a url-encoded or multipart form body (WWWForm), or "" when absent.</summary>
        public string FormValue(string name)
        {
            if (ContentType.StartsWith("application/x-www-form-urlencoded"))
                return HttpUtility.ParseQueryString(Body)[name] ?? "";
            int b = ContentType.IndexOf("boundary=");
            if (b < 0) return "";
            string boundary = "--" + ContentType.Substring(b + 9).Trim('"');
            string marker = "name=\"" + name + "\"";
            foreach (string part in Body.Split(boundary))
            {
                int head = part.IndexOf("\r\n\r\n");
                if (head < 0 || part.IndexOf(marker) < 0 || part.IndexOf(marker) > head) continue;
                string value = part.Substring(head + 4);
                return value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
            }
            return "";
        }

        public static string NormalizePath(string path)
        {
            StringBuilder sb = new StringBuilder("/");
            foreach (string part in (path ?? "").Split('/'))
            {
                if (part.Length == 0) continue;
                if (sb.Length > 1) sb.Append('/');
                sb.Append(part);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return Method + " " + RawUrl + (Body.Length > 0 ? " " + Body : "");
        }
    }
}
