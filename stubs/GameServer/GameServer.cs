// Stand-in for the game's server (NetManager's base URL) and the analytics (FG) report server
// (FGNetManager's base URL); neither is here. HTTP on 127.0.0.1, players kept in memory and, with
// GAME_SERVER_RECORDS set, in that file across runs.
// Game replies: AES (the game's own src/AES.cs) of {"code":200,"msg":"ok","data":{...}}, compact.
// Settings: first argument = port (0 or none: a free one); env GAME_SECRET, GAME_SERVER_VERSION,
// GAME_UPDATE_URL, GAME_FG_KEY, GAME_DRAWINGS_AUTO_APPROVE=1, GAME_TABLES (folder of the game's Jsons),
// GAME_SERVER_RECORDS (the records file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

static class GameServer
{
    class Player
    {
        public string Guid;
        public DateTime Day = DateTime.Now.Date;
        public int LastSave;
        public Dictionary<string, JsonObject> Rec = new Dictionary<string, JsonObject>();
    }

    class Fail : Exception
    {
        public int Status;
        public Fail(int status, string msg) : base(msg) { Status = status; }
    }

    static readonly string Secret = Env("GAME_SECRET", "YOUR_SECRET"), FgKey = Env("GAME_FG_KEY", "YOUR_SIGN_KEY");
    static readonly bool AutoApprove = Env("GAME_DRAWINGS_AUTO_APPROVE", "") == "1";
    static string Base, Version, UpdateUrl, Head, TablesDir;
    static readonly string RecordsFile = Environment.GetEnvironmentVariable("GAME_SERVER_RECORDS");
    static readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
    static readonly Dictionary<string, string> Logins = new Dictionary<string, string>(); // "imei:x" / "code:x" -> Guid
    static readonly List<KeyValuePair<string, Dictionary<string, string>>> FgReports = new List<KeyValuePair<string, Dictionary<string, string>>>();
    // gun king: every claim of the cannon-king bonus (TaskAllData.Abonus rising), newest first
    static readonly List<KeyValuePair<string, int>> Winners = new List<KeyValuePair<string, int>>();
    static readonly HashSet<string> WinnerGuids = new HashSet<string>();
    static int WinsToday;
    static DateTime WinDay = DateTime.Now.Date;
    const int WinnerListMax = 5;

    static readonly string[] FgPaths = { "game/login_record/", "game/openid_report/", "game/config/", "client/report/",
        "kuaishou/client_report/", "toutiao/client_report/", "kuaishou/ad_report/", "game/online_time/" };
    // ids and codes follow a route ending in "/"
    static readonly string[] Routes = { "api/version/v1", "api/user/login/index/", "api/user/login/tourists/",
        "api/user/info/get/", "api/user/info/set", "api/user/TreeInfos/get/", "api/user/TreeInfos/set/",
        "api/user/Ganerray/get/", "api/user/Ganerray/set/", "api/user/Attribute/redSign/", "api/user/Attribute/setRedSign/",
        "api/task/Daily/get/", "api/task/Daily/set/", "api/bonus/Daily",
        "api/task/Timing/getHb/", "api/task/Timing/setHb", "api/withdraw/submit/disciple/", "api/withdraw/submit/setDisciple/",
        "api/withdraw/submit/getApplyInfo/", "api/withdraw/submit/applySingle/", "api/withdraw/submit/apply/" };

    // blank 100x100 white PNG (MainUIPanel.SetHead cuts a 100x100 sprite from the head portrait)
    static readonly byte[] HeadPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAGQAAABkCAIAAAD/gAIDAAAAnUlEQVR42u3QMQEAAAwCIPuX1gr79kAEUs6iQJYsWbJkyVIgS5YsWbJkKZAlS5YsWbIUyJIlS5YsWQpkyZIlS5YsBbJkyZIlS5YCWbJkyZIlS4EsWbJkyZKlQJYsWbJkyVIgS5YsWbJkKZAlS5YsWbIUyJIlS5YsWQpkyZIlS5YsBbJkyZIlS5YCWbJkyZIlS4EsWbJkyZKlQJasbwMtw8Gd7V+EwwAAAABJRU5ErkJggg==");

    static string Env(string name, string def)
    {
        return Environment.GetEnvironmentVariable(name) ?? def;
    }

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 0;
        if (port == 0)
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            port = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
        }
        Base = "http://127.0.0.1:" + port + "/";
        Version = Env("GAME_SERVER_VERSION", "1.0.0");
        UpdateUrl = Env("GAME_UPDATE_URL", Base + "apk");
        Head = Base + "head.png";
        TablesDir = Environment.GetEnvironmentVariable("GAME_TABLES") ?? FindTables();
        LoadRecords();
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(Base);
        listener.Start();
        Console.WriteLine("listening " + Base);
        while (true)
        {
            HttpListenerContext c = listener.GetContext();
            try { Handle(c); }
            catch (Exception e) { Console.WriteLine("error " + c.Request.RawUrl + ": " + e.Message); }
        }
    }

    // every record the server keeps, as the records file holds them
    class Records
    {
        public string Base;
        public Dictionary<string, Player> Players;
        public Dictionary<string, string> Logins;
        public List<KeyValuePair<string, int>> Winners;
        public HashSet<string> WinnerGuids;
        public int WinsToday;
        public DateTime WinDay;
    }

    static readonly JsonSerializerOptions RecordsJson = new JsonSerializerOptions { IncludeFields = true };

    static void LoadRecords()
    {
        if (RecordsFile == null || !File.Exists(RecordsFile)) return;
        // the server's own links in them (heads, the package) move to this run's address
        string text = File.ReadAllText(RecordsFile);
        Records r = JsonSerializer.Deserialize<Records>(text.Replace(JsonNode.Parse(text)["Base"].GetValue<string>(), Base), RecordsJson);
        foreach (KeyValuePair<string, Player> p in r.Players) Players[p.Key] = p.Value;
        foreach (KeyValuePair<string, string> l in r.Logins) Logins[l.Key] = l.Value;
        Winners.AddRange(r.Winners);
        WinnerGuids.UnionWith(r.WinnerGuids);
        WinsToday = r.WinsToday;
        WinDay = r.WinDay;
    }

    // written whole to a new file that then takes the old one's place, so a stop never leaves half a file
    static void SaveRecords()
    {
        if (RecordsFile == null) return;
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(RecordsFile)));
        File.WriteAllText(RecordsFile + ".new", JsonSerializer.Serialize(new Records { Base = Base, Players = Players, Logins = Logins,
            Winners = Winners, WinnerGuids = WinnerGuids, WinsToday = WinsToday, WinDay = WinDay }, RecordsJson));
        File.Move(RecordsFile + ".new", RecordsFile, true);
    }

    // the game's tables: src/Resources/Jsons above the server's folder or the working folder
    static string FindTables()
    {
        foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "src", "Resources", "Jsons")))
                    return Path.Combine(d.FullName, "src", "Resources", "Jsons");
        return null;
    }

    // rows of a game table, [] when it is not there
    static List<JsonObject> Rows(string table, string array)
    {
        string file = TablesDir == null ? null : Path.Combine(TablesDir, table + ".json");
        if (file == null || !File.Exists(file)) return new List<JsonObject>();
        JsonArray rows = JsonNode.Parse(File.ReadAllText(file))[array] as JsonArray;
        return rows == null ? new List<JsonObject>() : rows.OfType<JsonObject>().ToList();
    }

    static void Handle(HttpListenerContext c)
    {
        string raw = c.Request.RawUrl;
        int q = raw.IndexOf('?');
        string path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q)).TrimStart('/');
        Dictionary<string, string> form = ReadForm(c.Request);
        int status = 200;
        string type = "text/plain";
        byte[] body;
        if (path == "head.png") { body = HeadPng; type = "image/png"; }
        else if (path == "apk") body = Encoding.UTF8.GetBytes("game package (stand-in)");
        else if (FgPaths.Contains(path))
        {
            body = Encoding.UTF8.GetBytes(Fg(path, form));
            type = "application/json";
        }
        else
        {
            string reply;
            try
            {
                string data;
                JsonNode post = form.TryGetValue("data", out data)
                    ? JsonNode.Parse(AES.AESDecrypt(data.Replace(' ', '+'), Secret)) : null;
                reply = Wrap(200, "ok", Game(path, post as JsonObject));
            }
            catch (Fail f) { status = f.Status; reply = Wrap(400, f.Message, null); }
            catch (Exception e)
            {
                status = 400;
                reply = Wrap(400, "bad request", null);
                Console.WriteLine("bad request " + raw + ": " + e.Message);
            }
            body = Encoding.UTF8.GetBytes(AES.AESEncrypt(reply, Secret));
            SaveRecords();
        }
        Console.WriteLine(c.Request.HttpMethod + " " + raw + " -> " + status);
        c.Response.StatusCode = status;
        c.Response.ContentType = type;
        c.Response.ContentLength64 = body.Length;
        c.Response.OutputStream.Write(body, 0, body.Length);
        c.Response.Close();
    }

    // url-encoded form (WWWForm with text fields)
    static Dictionary<string, string> ReadForm(HttpListenerRequest r)
    {
        Dictionary<string, string> f = new Dictionary<string, string>();
        if (!r.HasEntityBody) return f;
        string text;
        using (StreamReader s = new StreamReader(r.InputStream, Encoding.UTF8)) text = s.ReadToEnd();
        foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string k = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            f[k] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return f;
    }

    // the wrapper NetHelper.GetObject strips: code first, msg second, data third, compact
    static string Wrap(int code, string msg, JsonNode data)
    {
        return "{\"code\":" + code + ",\"msg\":\"" + msg + "\"" + (data == null ? "" : ",\"data\":" + data.ToJsonString()) + "}";
    }

    static string Fg(string path, Dictionary<string, string> f)
    {
        FgReports.Add(new KeyValuePair<string, Dictionary<string, string>>(path, f));
        string line = "FG " + path + " " + string.Join(" ", f.Select(kv => kv.Key + "=" + kv.Value));
        string sign;
        if (f.TryGetValue("sign", out sign))
        {
            // FGNetManager signs the other fields but channel_identify, by name, then appends the key
            string text = string.Join("&", f.Keys.Where(k => k != "sign" && k != "channel_identify")
                .OrderBy(k => k, StringComparer.Ordinal).Select(k => k + "=" + f[k])) + FgKey;
            string md5 = Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(text))).ToLowerInvariant();
            line += md5 == sign ? " (sign ok)" : " (sign MISMATCH)";
        }
        Console.WriteLine(line);
        return "{\"code\":200,\"msg\":\"ok\"}";
    }

    static int Now()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    static int I(JsonNode o, string key)
    {
        JsonNode v = o == null ? null : o[key];
        return v == null ? 0 : v.GetValue<int>();
    }

    static string S(JsonNode o, string key)
    {
        JsonNode v = o == null ? null : o[key];
        return v == null ? null : v.GetValue<string>();
    }

    static JsonObject Game(string path, JsonObject post)
    {
        string route = Routes.FirstOrDefault(r => path == r || r.EndsWith("/") && path.StartsWith(r));
        if (route == null) throw new Fail(404, "not found");
        string id = path.Substring(route.Length);
        JsonObject empty = new JsonObject();
        Player p;
        switch (route)
        {
            case "api/version/v1":
                return new JsonObject { ["url"] = UpdateUrl, ["version"] = Version, ["PackageDays"] = 0,
                    ["GameConfig"] = new JsonObject { ["RedMoneyMaxEveryDay"] = 100000 } };
            case "api/user/login/index/":
                return Login("code:" + id, "WX");
            case "api/user/login/tourists/":
                return Login("imei:" + S(post, "IMEI"), "Guest");
            case "api/user/info/get/":
            {
                p = Find(id);
                JsonObject info = p.Rec["info"];
                info["LoginTime"] = DateTime.Now.Day;
                info["CurOnlineTime"] = Now();
                info["LastOfflineTime"] = p.LastSave;
                JsonObject reply = (JsonObject)info.DeepClone();
                info["Days"] = Math.Max(1, I(info, "Days")); // 0 = first login only
                return reply;
            }
            case "api/user/info/set":
                p = Save(post, "info", null);
                post["Days"] = Math.Max(1, I(post, "Days"));
                p.LastSave = Now();
                return empty;
            case "api/user/TreeInfos/get/": return Find(id).Rec["trees"];
            case "api/user/TreeInfos/set/": Save(post, "trees", null); return empty;
            case "api/user/Ganerray/get/": return Find(id).Rec["ganerray"];
            case "api/user/Ganerray/set/": RankFinds(post); Save(post, "ganerray", null); return empty;
            case "api/user/Attribute/redSign/": return Find(id).Rec["sign"];
            case "api/user/Attribute/setRedSign/": Save(post, "sign", id); return empty;
            case "api/task/Timing/getHb/": return Find(id).Rec["hb"];
            case "api/task/Timing/setHb": Save(post, "hb", null); return empty;
            case "api/task/Daily/get/": return Find(id).Rec["tasks"];
            case "api/task/Daily/set/":
            {
                p = Find(S(post, "Guid"));
                int before = I(p.Rec["tasks"], "Abonus");
                Save(post, "tasks", null);
                for (int n = before; n < I(post, "Abonus"); n++) Win(p);
                return empty;
            }
            case "api/bonus/Daily":
            {
                NewWinDay();
                JsonNode[] list = Winners.Take(WinnerListMax)
                    .Select(w => (JsonNode)new JsonObject { ["name"] = w.Key, ["time"] = w.Value }).ToArray();
                return new JsonObject { ["Always"] = Players.Count, ["gunKing"] = WinnerGuids.Count,
                    ["gunKingAll"] = Winners.Count, ["gunKingDay"] = WinsToday,
                    ["gunKingList"] = new JsonArray(list) };
            }
            case "api/withdraw/submit/disciple/": return Find(id).Rec["mentor"];
            case "api/withdraw/submit/setDisciple/":
            {
                JsonObject m = Find(S(post, "Guid")).Rec["mentor"];
                m["ShareTimes"] = I(post, "ShareTimes");
                m["CurShareTimes"] = I(post, "CurShareTime");
                m["OfferReward"] = I(post, "OfferReward");
                return empty;
            }
            case "api/withdraw/submit/getApplyInfo/": return Find(id).Rec["drawings"];
            case "api/withdraw/submit/applySingle/":
            {
                JsonObject d = Find(S(post, "Guid")).Rec["drawings"];
                d["Single"] = I(post, "Single");
                d["IsSingle"] = I(post, "IsSingle");
                return empty;
            }
            case "api/withdraw/submit/apply/":
            {
                p = Find(S(post, "Guid"));
                int tier = I(post, "Id");
                JsonObject rec = (p.Rec["drawings"]["DrawingsList"] as JsonArray ?? new JsonArray())
                    .OfType<JsonObject>().FirstOrDefault(r => I(r, "ID") == tier);
                JsonObject row = Rows("RestrainTable", "RestrainArray").FirstOrDefault(r => I(r, "Id") == tier);
                int amount = I(row, "RMB") * 100, balance = I(p.Rec["info"], "Balance");
                // 0 refused, 1 paid out, 2 under review
                int state = rec == null || row == null || I(rec, "Record") != 0 || balance < amount ? 0 : AutoApprove ? 1 : 2;
                if (state != 0)
                {
                    rec["Record"] = state;
                    p.Rec["info"]["Balance"] = balance - amount;
                }
                Console.WriteLine("withdraw " + p.Guid + " tier " + tier + " amount " + amount + " balance " + balance + " -> state " + state);
                return new JsonObject { ["Guid"] = p.Guid, ["Id"] = tier, ["State"] = state };
            }
            default: throw new Fail(404, "not found");
        }
    }

    static JsonObject Login(string key, string name)
    {
        string guid;
        if (!Logins.TryGetValue(key, out guid)) Logins[key] = guid = NewPlayer(name + (Players.Count + 1));
        return new JsonObject { ["Guid"] = guid };
    }

    static Player Find(string guid)
    {
        Player p;
        if (guid == null || !Players.TryGetValue(guid, out p)) throw new Fail(404, "no such player");
        if (p.Day != DateTime.Now.Date) NewDay(p);
        return p;
    }

    // stores a posted record as it came, under the Guid of the path or the body
    static Player Save(JsonObject post, string kind, string guid)
    {
        Player p = Find(guid ?? S(post, "Guid"));
        p.Rec[kind] = post;
        return p;
    }

    // A find without a world rank gets one: after every other player who found that item before.
    static void RankFinds(JsonObject post)
    {
        string guid = S(post, "Guid");
        foreach (JsonObject item in post["CurPlayeGanerrayInfos"].AsArray())
            if ((int)item["Rank"] <= 0)
                item["Rank"] = 1 + Players.Values.Count(p => p.Guid != guid && p.Rec["ganerray"]["CurPlayeGanerrayInfos"].AsArray().Any(i => (int)i["ItemId"] == (int)item["ItemId"]));
    }

    static void Win(Player p)
    {
        Winners.Insert(0, new KeyValuePair<string, int>(S(p.Rec["info"], "Name"), Now()));
        WinnerGuids.Add(p.Guid);
        NewWinDay();
        WinsToday++;
    }

    // the day's win count starts again on a new day
    static void NewWinDay()
    {
        if (WinDay != DateTime.Now.Date) { WinDay = DateTime.Now.Date; WinsToday = 0; }
    }

    // daily counters start again on a new day (LoginTime is always today, so the client does not reset at login)
    static void NewDay(Player p)
    {
        p.Day = DateTime.Now.Date;
        foreach (string k in new[] { "CurBalance", "CurAds", "CurCombines", "CurCannonCountByAd" }) p.Rec["info"][k] = 0;
        foreach (JsonObject t in (p.Rec["tasks"]["Tasks"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()) t["Received"] = 0;
        p.Rec["sign"]["SignState"] = true;
        p.Rec["sign"]["OnLienRedId"] = -1;
        p.Rec["hb"]["Id"] = 1;
        p.Rec["drawings"]["IsSingle"] = 0;
        p.Rec["mentor"]["CurShareTimes"] = 0;
    }

    static string NewPlayer(string name)
    {
        string guid = Guid.NewGuid().ToString("N");
        Player p = new Player { Guid = guid };
        // PlayerInfo in declaration order
        p.Rec["info"] = new JsonObject { ["Balance"] = 0, ["CurBalance"] = 0, ["Exp"] = 0, ["Ads"] = 0, ["CurAds"] = 0,
            ["Combines"] = 0, ["CurCombines"] = 0, ["CurCannonCountByAd"] = 0, ["SignDays"] = 0, ["Level"] = 1,
            ["LoginTime"] = DateTime.Now.Day, ["CannonMaxLimit"] = 10, ["CurCannonCount"] = 10, ["Days"] = 0,
            ["HeadPortrait"] = Head, ["Name"] = name, ["Guid"] = guid, ["Coins"] = 100, ["Energy"] = 10, ["GuideState"] = 0,
            ["LastOfflineTime"] = 0, ["CurOnlineTime"] = Now(), ["SceneLevel"] = 0, ["CannonMax"] = 1, ["OnlineCoins"] = 0 };
        p.Rec["trees"] = new JsonObject { ["Guid"] = guid, ["CurPlayeTreeInfos"] = new JsonArray() };
        p.Rec["ganerray"] = new JsonObject { ["Guid"] = guid, ["CurPlayeGanerrayInfos"] = new JsonArray() };
        p.Rec["sign"] = new JsonObject { ["Guid"] = guid, ["SignState"] = true, ["SignDays"] = 0, ["OnLienRedId"] = -1 };
        p.Rec["hb"] = new JsonObject { ["Guid"] = guid, ["Id"] = 1 };
        p.Rec["tasks"] = new JsonObject {
            ["Tasks"] = new JsonArray(Rows("TaskTable", "TaskArray").Select(r => (JsonNode)new JsonObject { ["Id"] = I(r, "Id"), ["Received"] = 0 }).ToArray()),
            ["Achievement"] = new JsonArray(Rows("AchievementTable", "AchievementArray").Select(r => (JsonNode)new JsonObject { ["Id"] = I(r, "Id"), ["Received"] = 0 }).ToArray()),
            ["Abonus"] = 0 };
        p.Rec["mentor"] = new JsonObject { ["MyHead"] = Head, ["HeadList"] = new JsonArray(), ["CurShareTimes"] = 0, ["ShareTimes"] = 0,
            ["Url"] = UpdateUrl, ["Title"] = "Come and play", ["Image"] = Head, ["Offer"] = 0, ["OfferReward"] = 0 };
        p.Rec["drawings"] = new JsonObject { ["Guid"] = guid, ["Single"] = 0, ["IsSingle"] = 0,
            ["DrawingsList"] = new JsonArray(Rows("RestrainTable", "RestrainArray").Select(r => (JsonNode)new JsonObject { ["ID"] = I(r, "Id"), ["Record"] = 0 }).ToArray()) };
        Players[guid] = p;
        return guid;
    }
}
