// Stands in for the game's server (sign-in, profiles, rankings, gambles, coupons, auto rewards, chat,
// cloud save, offerwall, IAP validation, the log and VOC webhooks): an HttpListener on 127.0.0.1 that
// answers each path the client uses, computed from the request, with its state kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class GameServerStandIn : IDisposable
    {
        public const int DefaultPort = 8090;
        /// <summary>How many rows GET /rank/rankers lists.</summary>
        public const int RankerCount = 100;

        class User
        {
            public string Nick;
            public string PushToken = "";
            public string Country = "";
            public string Token = "";
            public int ActionCount;
            public int Purchased;
            public JsonArray Info;
            public byte[] Cloud;
            public int OfferwallRewards;
            public readonly HashSet<string> UsedCoupons = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public readonly List<string> AutoRewards = new List<string>();
        }

        class Coupon
        {
            public Dictionary<string, long> Rewards;
            public string Owner;    // null: any user may redeem it once
        }

        class Score
        {
            public long Value;
            public long Order;      // when the value was reached; earlier ranks first on ties
        }

        readonly object m_lock = new object();
        readonly Dictionary<string, User> m_users = new Dictionary<string, User>();
        readonly Dictionary<string, Coupon> m_coupons = new Dictionary<string, Coupon>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Dictionary<string, Score>> m_scores = new Dictionary<string, Dictionary<string, Score>>();
        readonly HashSet<string> m_validatedPurchases = new HashSet<string>();
        readonly HashSet<string> m_consumedPurchases = new HashSet<string>();
        readonly List<ReceivedRequest> m_received = new List<ReceivedRequest>();
        long m_order;

        readonly int m_requestedPort;
        HttpListener m_listener;
        Task m_loop;

        /// <summary>Port 0 picks a free port when started.</summary>
        public GameServerStandIn(int port = DefaultPort)
        {
            m_requestedPort = port;
            Port = port;
        }

        public static GameServerStandIn StartNew(int port = 0)
        {
            GameServerStandIn server = new GameServerStandIn(port);
            server.Start();
            return server;
        }

        public int Port { get; private set; }
        /// <summary>The address to put in GAME_SERVER_URL, e.g. http://127.0.0.1:8090</summary>
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
        public bool IsRunning { get { return m_listener != null && m_listener.IsListening; } }

        /// <summary>The code sign-in (GET /sign) answers: 0 normal, -10 blocked, -5 maintenance, -6 forced update...</summary>
        public int SignInResult { get; set; } = 0;

        /// <summary>The feature switches sign-in sends (1 = on).</summary>
        public Dictionary<string, int> SignInFlags { get; } = new Dictionary<string, int> { { "days3", 1 }, { "week", 1 }, { "daily", 1 }, { "autosell", 1 } };

        public void Start()
        {
            lock (m_lock)
            {
                if (m_listener != null) return;
                for (int attempt = 0; ; attempt++)
                {
                    int port = m_requestedPort == 0 ? FreePort() : m_requestedPort;
                    HttpListener listener = new HttpListener();
                    listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                    try
                    {
                        listener.Start();
                    }
                    catch (HttpListenerException)
                    {
                        listener.Close();
                        if (m_requestedPort != 0 || attempt >= 10) throw;
                        continue;
                    }
                    Port = port;
                    m_listener = listener;
                    break;
                }
                m_loop = Loop(m_listener);
            }
        }

        public void Stop()
        {
            HttpListener listener;
            Task loop;
            lock (m_lock)
            {
                listener = m_listener;
                loop = m_loop;
                m_listener = null;
                m_loop = null;
            }
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
            try { loop?.Wait(TimeSpan.FromSeconds(2)); } catch (AggregateException) { }
        }

        public void Dispose()
        {
            Stop();
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    break;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        void Handle(HttpListenerContext context)
        {
            int status = 200;
            string answer;
            try
            {
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                ReceivedRequest request = new ReceivedRequest(context.Request.HttpMethod, context.Request.RawUrl, context.Request.ContentType, body);
                lock (m_received) m_received.Add(request);
                lock (m_lock) answer = Answer(request).ToJsonString();
            }
            catch (Exception e)
            {
                status = 500;
                answer = new JsonObject { ["result"] = -1, ["error"] = e.Message }.ToJsonString();
            }
            try
            {
                byte[] bytes = new UTF8Encoding(false).GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is IOException)
            {
            }
        }

        #region Received requests

        /// <summary>A copy of every request received so far, in order.</summary>
        public IReadOnlyList<ReceivedRequest> Received
        {
            get { lock (m_received) return m_received.ToArray(); }
        }

        /// <summary>The received requests whose normalized path is the given one.</summary>
        public IReadOnlyList<ReceivedRequest> ReceivedAt(string path)
        {
            string p = ReceivedRequest.NormalizePath(path);
            lock (m_received) return m_received.Where(r => r.Path == p).ToArray();
        }

        #endregion

        #region State set up by a test or the host, and read back

        /// <summary>A coupon any user can redeem once; rewards are Web_Coupon's keys (Gold, MagicStone, RPoint, ...).</summary>
        public void AddCoupon(string code, IDictionary<string, long> rewards)
        {
            AddCoupon(code, rewards, null);
        }

        public void AddCoupon(string code, params (string key, long amount)[] rewards)
        {
            AddCoupon(code, rewards.ToDictionary(r => r.key, r => r.amount), null);
        }

        void AddCoupon(string code, IDictionary<string, long> rewards, string owner)
        {
            if (string.IsNullOrWhiteSpace(code)) throw new ArgumentException("empty coupon code", nameof(code));
            lock (m_lock) m_coupons[code.Trim()] = new Coupon { Rewards = new Dictionary<string, long>(rewards ?? new Dictionary<string, long>()), Owner = owner };
        }

        /// <summary>
        /// Queues an auto reward for the user: a coupon code only they can redeem, handed out by
        /// sign/autoreward. Returns the code.
        /// </summary>
        public string AddAutoReward(string uuid, IDictionary<string, long> rewards)
        {
            string code = "AUTO" + Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();
            AddCoupon(code, rewards, uuid);
            return AddAutoReward(uuid, code);
        }

        public string AddAutoReward(string uuid, params (string key, long amount)[] rewards)
        {
            return AddAutoReward(uuid, rewards.ToDictionary(r => r.key, r => r.amount));
        }

        /// <summary>Queues an existing coupon code as an auto reward for the user.</summary>
        public string AddAutoReward(string uuid, string couponCode)
        {
            lock (m_lock) GetUser(uuid).AutoRewards.Add(couponCode);
            return couponCode;
        }

        /// <summary>Magic stones the next offerwall request of this user reports.</summary>
        public void AddOfferwallReward(string uuid, int amount)
        {
            lock (m_lock) GetUser(uuid).OfferwallRewards += amount;
        }

        /// <summary>Sets a ranking score directly, e.g. for other players in a ranking test.</summary>
        public void SetScore(string type, string uuid, long score, string nick = null)
        {
            lock (m_lock)
            {
                User user = GetUser(uuid);
                if (nick != null) user.Nick = nick;
                StoreScore(type, uuid, score);
            }
        }

        public IReadOnlyList<string> Uuids
        {
            get { lock (m_lock) return m_users.Keys.ToArray(); }
        }

        public string GetNickName(string uuid)
        {
            lock (m_lock) return m_users.TryGetValue(uuid ?? "", out User u) ? u.Nick : null;
        }

        public long? GetScore(string type, string uuid)
        {
            lock (m_lock) return m_scores.TryGetValue(type, out var s) && s.TryGetValue(uuid ?? "", out Score e) ? e.Value : (long?)null;
        }

        public byte[] GetCloudSave(string uuid)
        {
            lock (m_lock) return m_users.TryGetValue(uuid ?? "", out User u) ? u.Cloud : null;
        }

        public int GetActionCount(string uuid)
        {
            lock (m_lock) return m_users.TryGetValue(uuid ?? "", out User u) ? u.ActionCount : 0;
        }

        #endregion

        #region Answers

        JsonObject Answer(ReceivedRequest r)
        {
            bool get = r.Method == "GET";
            string path = r.Path;
            if (path.StartsWith("/prod/offerwall/")) return Offerwall(r);
            if (path.StartsWith("/prod/iap/"))
            {
                if (path.Contains("/consume")) return Consume(r);
                if (path.EndsWith("/validation")) return path.StartsWith("/prod/iap/ios") ? ValidateIos(Body(r)) : ValidateAndroid(Body(r));
            }
            switch (path)
            {
                case "/prod/sign/sign": return SignUp(Body(r));
                case "/sign": return SignIn(r);
                case "/prod/sign/coupon": return RedeemCoupon(Body(r));
                case "/prod/sign/hasautoreward": return HasAutoReward(Body(r));
                case "/prod/sign/autoreward": return TakeAutoRewards(Body(r));
                case "/profiles/nick": return SetNick(Body(r));
                case "/profiles/action": return get ? Action(r) : ActionCount(Body(r));
                case "/gotcha": return Gotcha(Body(r));
                case "/gotcha/confirm": return GotchaConfirm(Body(r));
                case "/rank/ranking": return RegistRanking(Body(r));
                case "/rank/ranking2": return RankingInfo(Body(r));
                case "/rank/dungeon": return RegistNormalRanking(Body(r));
                case "/rank/normal": return BossRanking(Body(r));
                case "/rank/dinfo": return get ? UserInfo(r) : RegistInfo(Body(r));
                case "/rank/rankers": return Rankers(r);
                case "/cloud/save": return CloudSave(Body(r));
                case "/cloud/load": return CloudLoad(r);
            }
            // chat/send, prod/log, the webhooks, voc, log?message= and anything else
            return Result(0);
        }

        static JsonObject Result(int result)
        {
            return new JsonObject { ["result"] = result };
        }

        // Sign-in with the push token: a client without a uuid gets a new one.
        JsonObject SignUp(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            if (uuid.Length == 0) uuid = Guid.NewGuid().ToString("N");
            User user = GetUser(uuid);
            user.PushToken = Str(body, "token");
            if (Str(body, "country").Length > 0) user.Country = Str(body, "country");
            return new JsonObject { ["result"] = 0, ["uuid"] = uuid, ["purchased"] = user.Purchased };
        }

        // GET sign/?uuid&action_count&token&...: a new session token and the server's time. A
        // count behind the server's (an older save put back) is answered as abuse (-2) with the
        // server's count, as profiles/action answers it, unless a test set SignInResult.
        JsonObject SignIn(ReceivedRequest r)
        {
            string uuid = r.QueryValue("uuid");
            if (uuid.Length == 0) return Result(-1);
            User user = GetUser(uuid);
            int sent = Int(r.QueryValue("action_count"));
            int result = SignInResult != 0 || sent >= user.ActionCount ? SignInResult : -2;
            user.ActionCount = Math.Max(user.ActionCount, sent);
            user.Token = Guid.NewGuid().ToString("N");
            JsonObject answer = new JsonObject
            {
                ["result"] = result,
                ["nick"] = user.Nick,
                ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["token"] = user.Token,
                ["action_count"] = user.ActionCount,
            };
            foreach (KeyValuePair<string, int> flag in SignInFlags) answer[flag.Key] = flag.Value;
            return answer;
        }

        // Result 1 with the reward keys; -2 for an unknown code, another user's code or one used.
        JsonObject RedeemCoupon(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            string code = Str(body, "CouponCode").Trim();
            if (uuid.Length == 0) return Result(-1);
            User user = GetUser(uuid);
            if (!m_coupons.TryGetValue(code, out Coupon coupon) || (coupon.Owner != null && coupon.Owner != uuid) || user.UsedCoupons.Contains(code))
                return Result(-2);
            user.UsedCoupons.Add(code);
            user.AutoRewards.RemoveAll(c => string.Equals(c, code, StringComparison.OrdinalIgnoreCase));
            JsonObject answer = Result(1);
            foreach (KeyValuePair<string, long> reward in coupon.Rewards) answer[reward.Key] = reward.Value;
            return answer;
        }

        JsonObject HasAutoReward(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            bool has = uuid.Length > 0 && m_users.TryGetValue(uuid, out User user) && user.AutoRewards.Count > 0;
            return new JsonObject { ["result"] = 0, ["hasReward"] = has ? 1 : 0 };
        }

        // The queued coupon codes, handed out once; the client redeems each through sign/coupon.
        JsonObject TakeAutoRewards(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            JsonArray codes = new JsonArray();
            if (uuid.Length > 0 && m_users.TryGetValue(uuid, out User user))
            {
                foreach (string code in user.AutoRewards) codes.Add(code);
                user.AutoRewards.Clear();
            }
            return new JsonObject { ["result"] = 0, ["rewards"] = codes };
        }

        // 0 stored; -1 no uuid or an empty name; -2 the name belongs to another user.
        JsonObject SetNick(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            string nick = Str(body, "nick").Trim();
            if (uuid.Length == 0 || nick.Length == 0) return Result(-1);
            if (m_users.Any(u => u.Key != uuid && string.Equals(u.Value.Nick, nick, StringComparison.OrdinalIgnoreCase)))
                return Result(-2);
            GetUser(uuid).Nick = nick;
            return Result(0);
        }

        // GET profiles/action?uuid&action_count&behavior&...: a paid action is confirmed and the
        // action count moves one on. A count behind the server's (an older save played again) is
        // refused as abuse (-2) with the server's count.
        JsonObject Action(ReceivedRequest r)
        {
            string uuid = r.QueryValue("uuid");
            if (uuid.Length == 0) return Result(-1);
            User user = GetUser(uuid);
            if (Int(r.QueryValue("action_count")) < user.ActionCount)
                return new JsonObject { ["result"] = -2, ["action_count"] = user.ActionCount };
            user.ActionCount = Int(r.QueryValue("action_count")) + 1;
            return new JsonObject { ["result"] = 0, ["action_count"] = user.ActionCount };
        }

        // POST profiles/action (Web_ActionCount): the client reports its count.
        JsonObject ActionCount(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            if (uuid.Length == 0) return Result(-2);
            GetUser(uuid).ActionCount = (int)Long(body, "action_count");
            return Result(0);
        }

        // The gamble registration: each drawn item's option array comes back as it was sent.
        JsonObject Gotcha(JsonObject body)
        {
            if (!(body["gotcha"] is JsonArray sent)) return Result(-1);
            JsonArray items = new JsonArray();
            foreach (JsonNode item in sent)
            {
                if (!(item?["option"] is JsonArray option) || option.Count < 7) return Result(-1);
                items.Add(new JsonObject { ["option"] = option.DeepClone() });
            }
            return new JsonObject { ["result"] = 0, ["gotcha"] = items };
        }

        JsonObject GotchaConfirm(JsonObject body)
        {
            return body["gotcha"]?["option"] is JsonArray ? Result(0) : Result(-1);
        }

        // Web_RegistRanking / Web_RegistTotalRanking: {type, uuid, score} -> the new rank.
        JsonObject RegistRanking(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            string type = Str(body, "type");
            if (uuid.Length == 0 || type.Length == 0) return Result(-1);
            GetUser(uuid);
            StoreScore(type, uuid, Long(body, "score"));
            return new JsonObject { ["result"] = 0, ["ranking"] = Rank(type, uuid) };
        }

        // Web_RankingInfo: {scores: {DungeonType name or TotalRanking: score}, info: [...]} -> the
        // rank in each type sent.
        JsonObject RankingInfo(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            if (uuid.Length == 0) return Result(-1);
            User user = GetUser(uuid);
            if (body["info"] is JsonArray info) user.Info = (JsonArray)info.DeepClone();
            JsonObject rankings = new JsonObject();
            if (body["scores"] is JsonObject scores)
                foreach (KeyValuePair<string, JsonNode> score in scores)
                {
                    StoreScore(score.Key, uuid, Long(score.Value));
                    rankings[score.Key] = Rank(score.Key, uuid);
                }
            return new JsonObject { ["result"] = 0, ["rankings"] = rankings };
        }

        // Web_RegistNormalRanking sends no type; its score is kept as "NormalRanking".
        JsonObject RegistNormalRanking(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            if (uuid.Length == 0) return Result(-1);
            GetUser(uuid);
            StoreScore("NormalRanking", uuid, Long(body, "score"));
            return new JsonObject { ["result"] = 0, ["ranking"] = Rank("NormalRanking", uuid) };
        }

        // Web_RegistBossRanking: the user's rank in the world dungeon.
        JsonObject BossRanking(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            if (uuid.Length == 0) return Result(-1);
            return new JsonObject { ["result"] = 0, ["worldranking"] = Rank("WorldDungeon", uuid) };
        }

        // POST rank/dinfo (Web_RegistInfo): keeps the user's flat party info array.
        JsonObject RegistInfo(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            if (uuid.Length == 0) return Result(-1);
            if (body["info"] is JsonArray info) GetUser(uuid).Info = (JsonArray)info.DeepClone();
            return Result(0);
        }

        // GET rank/dinfo?target=: another user's info array, empty when unknown.
        JsonObject UserInfo(ReceivedRequest r)
        {
            string target = r.QueryValue("target");
            JsonArray info = m_users.TryGetValue(target, out User user) && user.Info != null ? (JsonArray)user.Info.DeepClone() : new JsonArray();
            return new JsonObject { ["result"] = 0, ["info"] = info };
        }

        // GET rank/rankers?type=: the top rows of one ranking.
        JsonObject Rankers(ReceivedRequest r)
        {
            string type = r.QueryValue("type");
            JsonArray rows = new JsonArray();
            if (m_scores.TryGetValue(type, out var scores))
            {
                foreach (KeyValuePair<string, Score> entry in scores.OrderByDescending(s => s.Value.Value).ThenBy(s => s.Value.Order).Take(RankerCount))
                {
                    rows.Add(new JsonObject
                    {
                        ["ranking"] = Rank(type, entry.Key),
                        ["nick"] = m_users.TryGetValue(entry.Key, out User user) ? user.Nick : null,
                        ["score"] = entry.Value.Value,
                        ["uuid"] = entry.Key,
                    });
                }
            }
            return new JsonObject { ["result"] = 0, ["rankers"] = rows };
        }

        // {uuid, data (Base64), size}: kept when the data decodes to size bytes.
        JsonObject CloudSave(JsonObject body)
        {
            string uuid = Str(body, "uuid");
            byte[] data;
            try { data = Convert.FromBase64String(Str(body, "data")); }
            catch (FormatException) { return Result(-1); }
            if (uuid.Length == 0 || data.Length == 0 || (body["size"] != null && Long(body, "size") != data.Length)) return Result(-1);
            GetUser(uuid).Cloud = data;
            return Result(0);
        }

        JsonObject CloudLoad(ReceivedRequest r)
        {
            string uuid = r.QueryValue("uuid");
            if (!m_users.TryGetValue(uuid, out User user) || user.Cloud == null) return Result(-1);
            return new JsonObject { ["result"] = 0, ["data"] = Convert.ToBase64String(user.Cloud) };
        }

        // The magic stones queued for the user since the last request.
        JsonObject Offerwall(ReceivedRequest r)
        {
            string uuid = r.Method == "GET" ? r.QueryValue("uuid") : Str(Body(r), "uuid");
            if (uuid.Length == 0) return Result(-1);
            User user = GetUser(uuid);
            int rewards = user.OfferwallRewards;
            user.OfferwallRewards = 0;
            return new JsonObject { ["result"] = 0, ["rewards"] = rewards };
        }

        // A purchase is valid once: a token already consumed is refused (status 0).
        bool Validate(string token, string uuid)
        {
            if (token.Length == 0 || m_consumedPurchases.Contains(token)) return false;
            if (m_validatedPurchases.Add(token) && uuid.Length > 0) GetUser(uuid).Purchased++;
            return true;
        }

        JsonObject ValidateAndroid(JsonObject body)
        {
            bool valid = Validate(Str(body, "purchaseToken"), Str(body, "deviceId"));
            return new JsonObject { ["status"] = valid ? 1 : 0, ["validationCode"] = Long(body, "validationCode") };
        }

        JsonObject ValidateIos(JsonObject body)
        {
            string token = Str(body, "purchaseToken");
            bool valid = Validate(token, Str(body, "deviceId"));
            JsonObject receipt = body["receipt"] as JsonObject;
            string product = Str(receipt, "product_id");
            if (product.Length == 0) product = Str(receipt, "productId");
            if (product.Length == 0) product = Str(body, "productId");
            JsonArray inApp = new JsonArray();
            if (valid) inApp.Add(new JsonObject { ["consumption"] = 0, ["purchase_id"] = token, ["product_id"] = product });
            return new JsonObject { ["status"] = valid ? 1 : 0, ["validationCode"] = Long(body, "validationCode"), ["purchaseToken"] = token, ["in_app"] = inApp };
        }

        JsonObject Consume(ReceivedRequest r)
        {
            string token = r.QueryValue("purchaseToken");
            if (token.Length == 0 || !m_validatedPurchases.Contains(token)) return Result(-1);
            m_consumedPurchases.Add(token);
            return Result(0);
        }

        #endregion

        #region Helpers

        User GetUser(string uuid)
        {
            if (string.IsNullOrEmpty(uuid)) throw new ArgumentException("empty uuid", nameof(uuid));
            if (!m_users.TryGetValue(uuid, out User user)) m_users[uuid] = user = new User();
            return user;
        }

        void StoreScore(string type, string uuid, long score)
        {
            if (!m_scores.TryGetValue(type, out var scores)) m_scores[type] = scores = new Dictionary<string, Score>();
            if (!scores.TryGetValue(uuid, out Score entry)) scores[uuid] = entry = new Score { Value = long.MinValue };
            if (entry.Value != score)
            {
                entry.Value = score;
                entry.Order = ++m_order;
            }
        }

        // 1 + the users with a higher score, or the same score reached earlier.
        int Rank(string type, string uuid)
        {
            if (!m_scores.TryGetValue(type, out var scores) || !scores.TryGetValue(uuid ?? "", out Score mine)) return 0;
            return 1 + scores.Values.Count(s => s.Value > mine.Value || (s.Value == mine.Value && s.Order < mine.Order));
        }

        static JsonObject Body(ReceivedRequest r)
        {
            try
            {
                return JsonNode.Parse(r.Body) as JsonObject ?? new JsonObject();
            }
            catch (Exception)
            {
                return new JsonObject();
            }
        }

        static string Str(JsonObject o, string key)
        {
            try
            {
                JsonNode n = o?[key];
                return n == null ? "" : n is JsonValue ? n.ToString() : n.ToJsonString();
            }
            catch (ArgumentException)
            {
                return "";
            }
        }

        static long Long(JsonObject o, string key)
        {
            try { return Long(o?[key]); }
            catch (ArgumentException) { return 0; }
        }

        static long Long(JsonNode n)
        {
            if (n is JsonValue v)
            {
                if (v.TryGetValue(out long l)) return l;
                if (v.TryGetValue(out double d)) return (long)d;
                if (v.TryGetValue(out string s)) return Int(s);
            }
            return 0;
        }

        static int Int(string s)
        {
            return int.TryParse(s, out int i) ? i : double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
        }

        #endregion
    }
}
