// Stand-in for the quiz app's game server, written for this machine (the README names it). This
// file: the in-memory tables seeded from one JSON file, the query rules the client's requests
// carry (where type bytes, select aggregates, order, paging) and the operations of game_mixPost.
// Written from the client's callers only. Times are seconds on the client's own scale (from
// 1970-01-01 08:00 local time), as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

class Fail : Exception
{
    public readonly int Code;
    public Fail(int code) : base("error " + code) { Code = code; }
}

class Store
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly JsonSerializerOptions Out = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] Ops = { ">=", "<=", "<>", "!=", ">", "<", "=" };
    static readonly HashSet<string> Locked = new HashSet<string> { "id", "guid_id", "money", "money_join", "children_money_join",
        "hongbao_money", "gold_parent_all", "is_vip", "is_procurator", "parent_guid_id", "done_task_ids", "phone_code" };

    public readonly string WebVersion;
    readonly string m_files;
    readonly string m_uploads = Path.Combine(Path.GetTempPath(), "quizserver-uploads", Guid.NewGuid().ToString("N")[..8]);
    readonly string m_appId = "wx" + Hex(8), m_partner = "1" + Random.Shared.Next(100000000, 999999999);
    readonly Dictionary<string, JsonArray> m_settings = new Dictionary<string, JsonArray>();
    readonly Dictionary<string, List<JsonObject>> m_tables = new Dictionary<string, List<JsonObject>>();
    readonly Dictionary<string, List<JsonObject>> m_notes = new Dictionary<string, List<JsonObject>>();
    string m_webNo = "000011";

    readonly string m_state;

    // With a state file, the tables are kept there across restarts (loaded from it when it exists).
    public Store(string seedPath, string statePath = null)
    {
        m_files = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(seedPath)), "files");
        m_state = statePath;
        var seed = (JsonObject)JsonNode.Parse(System.IO.File.ReadAllText(statePath != null && System.IO.File.Exists(statePath) ? statePath : seedPath));
        WebVersion = Str(seed["web_version"]);
        foreach (var kv in (JsonObject)seed["settings"]) m_settings[kv.Key] = (JsonArray)kv.Value.DeepClone();
        Load(seed["tables"] as JsonObject, m_tables);
        Load(seed["notes"] as JsonObject, m_notes);
        foreach (var user in Tab(m_tables, "data")) Defaults(user, S(user, "guid_id"), S(user, "name"));
    }

    // A create_time written "-N" in the seed means N seconds before the server started.
    static void Load(JsonObject src, Dictionary<string, List<JsonObject>> into)
    {
        foreach (var kv in src ?? new JsonObject())
        {
            into[kv.Key] = ((JsonArray)kv.Value).Select(r => (JsonObject)r.DeepClone()).ToList();
            foreach (var row in into[kv.Key].Where(r => S(r, "create_time").StartsWith("-")))
                row["create_time"] = (Now() + long.Parse(S(row, "create_time"))).ToString();
        }
    }

    static void Defaults(JsonObject user, string id, string name)
    {
        var fresh = new JsonObject
        {
            ["id"] = id, ["guid_id"] = id, ["name"] = name, ["money"] = "0", ["money_join"] = "0",
            ["children_money_join"] = "0", ["hongbao_money"] = "0", ["gold_parent_all"] = "0", ["is_vip"] = "N",
            ["is_procurator"] = "N", ["is_kim"] = "N", ["done_task_ids"] = "", ["read_sysletter_id"] = "0",
            ["phone_code"] = "", ["phone_code_count"] = "0", ["phone_code_date"] = "", ["phone_code_time"] = "0",
            ["exam_share"] = "0", ["exam_count"] = "0", ["exam_win_count"] = "0", ["exam_comb"] = "0", ["exam_id"] = "0",
            ["parent_guid_id"] = "0", ["parent_guid_id_will"] = "0", ["create_time"] = Now().ToString(),
            ["_g"] = new JsonObject { ["type"] = "local", ["wx_appid"] = "", ["my_phone"] = "" },
        };
        foreach (var kv in fresh.ToList())
            if (user[kv.Key] == null) user[kv.Key] = kv.Value.DeepClone();
        foreach (var kv in (JsonObject)fresh["_g"])
            if (G(user)[kv.Key] == null) G(user)[kv.Key] = Str(kv.Value);
    }

    // ---------------------------------------------------------------- requests

    public string Post(string type, string webNo, Dictionary<string, byte[]> form)
    {
        lock (this)
        {
            try
            {
                if (webNo != null && Regex.IsMatch(webNo, "^[0-9]+$")) m_webNo = webNo;
                var post = form.TryGetValue("postData", out var raw) ? JsonNode.Parse(raw) as JsonObject : null;
                if (post == null) throw new Fail(403);
                if (type == "admin_fastLogin")
                {
                    var guid = Login(post);
                    Save();
                    return Ok("guid", guid);
                }
                if (type != "game_mixPost") throw new Fail(403);
                var me = Caller(Str(post["guid"]));
                var datas = new JsonArray();
                foreach (var one in post["serverDatas"] as JsonArray ?? throw new Fail(403))
                    datas.Add(Op(Str(one?["server"]), one?["data"] as JsonObject ?? new JsonObject(), me, form));
                Save();
                return Ok("datas", datas);
            }
            catch (Fail f)
            {
                return new JsonObject { ["code"] = 1, ["error"] = f.Code }.ToJsonString();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[server] bad request: " + e.Message);
                return new JsonObject { ["code"] = 1, ["error"] = 403 }.ToJsonString();
            }
        }
    }

    void Save()
    {
        if (m_state == null) return;
        JsonObject Dump(Dictionary<string, List<JsonObject>> set) => new JsonObject(set.Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)new JsonArray(kv.Value.Select(r => (JsonNode)r.DeepClone()).ToArray()))));
        var state = new JsonObject { ["web_version"] = WebVersion, ["settings"] = new JsonObject(m_settings.Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)kv.Value.DeepClone()))),
            ["tables"] = Dump(m_tables), ["notes"] = Dump(m_notes) };
        System.IO.File.WriteAllText(m_state, state.ToJsonString(Out));
    }

    static string Ok(string key, JsonNode value) => new JsonObject { ["code"] = 0, ["error"] = 0, [key] = value }.ToJsonString(Out);

    JsonNode Op(string op, JsonObject d, JsonObject me, Dictionary<string, byte[]> form)
    {
        switch (op)
        {
            case "game_null": case "game_headReBuild": return new JsonObject();
            case "game_userListGet": return List(Tab(m_tables, "data"), d, null);
            case "game_userEdit": return UserEdit(me, d);
            case "game_fileGet": return FileGet(Str(d["path"]));
            case "game_masterShopListGet": return ShopList(d);
            case "game_masterShopNoteListGet": return List(Tab(m_notes, Db(d)), d, null);
            case "game_masterShopNoteFastGet": return Fast(d);
            case "game_masterShopNoteAdd": return NoteAdd(me, d);
            case "game_masterShopNoteEdit": return NoteEdit(me, d);
            case "game_masterShopAdd": return ShopAdd(me, d);
            case "game_wechatPay": return Pay(me, d);
            case "game_tempUploadAdd": return Upload(true, me, d, form);
            case "game_tempUploadControl": return Upload(false, me, d, form);
            default: throw new Fail(403);
        }
    }

    string Login(JsonObject p)
    {
        string book = Str(p["passbook"]), pass = Str(p["pass"]);
        if (book == "" || (pass != "local" && pass != "weixin")) throw new Fail(403);
        string key = pass == "local" ? "pass_local" : "pass_weixin";
        var guids = Tab(m_tables, "guid");
        var g = guids.Find(r => S(r, key) == book);
        if (g == null)
        {
            string id = NextId(guids).ToString();
            g = new JsonObject { ["id"] = id, ["body"] = Hex(8), ["unid"] = Hex(8), ["pass_local"] = "", ["pass_weixin"] = "" };
            g[key] = book;
            guids.Add(g);
            var user = new JsonObject();
            Defaults(user, id, Str(p["nickname"]) == "" ? "游客" + id : Str(p["nickname"]));
            if (pass == "weixin")
            {
                G(user)["type"] = "weixin";
                G(user)["wx_appid"] = Str(p["passbookBack"]);
            }
            Tab(m_tables, "data").Add(user);
        }
        return S(g, "id") + "^" + S(g, "body") + "^" + S(g, "unid");
    }

    JsonObject Caller(string guid)
    {
        var part = guid.Split('^');
        var g = part.Length != 3 ? null : Tab(m_tables, "guid").Find(r => S(r, "id") == part[0] && S(r, "body") == part[1] && S(r, "unid") == part[2]);
        return (g == null ? null : User(part[0])) ?? throw new Fail(202);
    }

    JsonObject User(string id) => Tab(m_tables, "data").Find(r => S(r, "guid_id") == id);

    // ---------------------------------------------------------------- queries

    // Rows matching where (and oids), ordered, aggregated by a type-2 select or paged.
    static JsonObject List(List<JsonObject> rows, JsonObject d, Func<JsonObject, JsonNode> shape)
    {
        var hit = rows.Where(r => Match(r, d["where"] as JsonObject)).ToList();
        if (d["oids"] is JsonArray oids)
        {
            var set = oids.Select(Str).ToHashSet();
            hit = hit.Where(r => set.Contains(S(r, "oid"))).ToList();
        }
        hit = Order(hit, Str(d["order"]));
        var aggregate = (d["select"] as JsonObject)?.Where(kv => Str(kv.Value).StartsWith("\u0002")).ToList();
        if (aggregate != null && aggregate.Count > 0)
        {
            var row = new JsonObject();
            foreach (var kv in aggregate) row[Str(kv.Value)[1..]] = hit.Count(r => S(r, kv.Key) != "").ToString();
            return new JsonObject { ["list"] = new JsonArray(row) };
        }
        int count = Int(d["count"], 0);
        int start = Math.Max(0, (count > 0 ? Int(d["page"], 0) * count : 0) + Int(d["kpage"], 0));
        var page = hit.Skip(start).Take(count > 0 ? count : int.MaxValue);
        return new JsonObject { ["list"] = new JsonArray(page.Select(r => shape != null ? shape(r) : r.DeepClone()).ToArray()) };
    }

    // where values start with Tools.BuildTypeDat's type byte: 1 equals, 3 IN (JSON array), 5 comparisons joined by ';'.
    static bool Match(JsonObject row, JsonObject where)
    {
        foreach (var kv in where ?? new JsonObject())
        {
            string v = Str(kv.Value), cell = S(row, kv.Key);
            if (v == "" || v[0] >= ' ')
            {
                if (Compare(cell, v) != 0) return false;
                continue;
            }
            string arg = v[1..];
            bool ok;
            switch (v[0])
            {
                case '\u0001': ok = Compare(cell, arg) == 0; break;
                case '\u0003': ok = (JsonNode.Parse(arg) as JsonArray ?? throw new Fail(403)).Any(e => Compare(cell, Str(e)) == 0); break;
                case '\u0005': ok = arg.Split(';').All(c => Test(cell, c.Trim())); break;
                default: throw new Fail(403);
            }
            if (!ok) return false;
        }
        return true;
    }

    static bool Test(string cell, string cond)
    {
        string op = Ops.FirstOrDefault(o => cond.StartsWith(o)) ?? throw new Fail(403);
        int c = Compare(cell, cond[op.Length..].Trim().Trim('"', '\''));
        switch (op)
        {
            case ">=": return c >= 0;
            case "<=": return c <= 0;
            case ">": return c > 0;
            case "<": return c < 0;
            case "=": return c == 0;
            default: return c != 0;
        }
    }

    static int Compare(string a, string b)
    {
        if (double.TryParse(a, NumberStyles.Float, Inv, out double x) && double.TryParse(b, NumberStyles.Float, Inv, out double y))
            return x.CompareTo(y);
        return string.CompareOrdinal(a, b);
    }

    static List<JsonObject> Order(List<JsonObject> rows, string order)
    {
        if (order == "") return rows;
        if (order.StartsWith("RAND(", StringComparison.OrdinalIgnoreCase)) return rows.OrderBy(_ => Random.Shared.Next()).ToList();
        var word = order.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var by = Comparer<string>.Create(Compare);
        bool desc = word.Length > 1 && word[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
        return (desc ? rows.OrderByDescending(r => S(r, word[0]), by) : rows.OrderBy(r => S(r, word[0]), by)).ToList();
    }

    JsonNode ShopList(JsonObject d)
    {
        string db = Db(d);
        var rows = Tab(m_tables, db);
        // Other players' questions are served only once reviewed and on sale.
        if (db == "temp_exoption" && (d["where"] as JsonObject)?.ContainsKey("guid_id") != true)
            rows = rows.Where(r => S(r, "is_verify") != "Y" && S(r, "is_up") == "Y").ToList();
        var other = d["other"] as JsonObject;
        var dirs = (other?["dat"]?["pic"] as JsonArray)?.Select(Str).ToList();
        if (dirs == null) return List(rows, d, null);
        return List(rows, d, r =>
        {
            // _f lists, for each asked picture folder, the file names under other/<webNo>/<path><id>/<folder>.
            var row = (JsonObject)r.DeepClone();
            var f = new JsonObject();
            foreach (string dir in dirs) f[dir] = new JsonObject { ["dat"] = new JsonArray(Pics(Str(other["path"]) + S(r, "id") + "/" + dir)) };
            row["_f"] = f;
            return row;
        });
    }

    JsonNode[] Pics(string rel)
    {
        if (rel.Contains("..")) throw new Fail(403);
        string root = Path.Combine(m_files, "other", m_webNo, rel);
        return new[] { "", "s", "c" }.Select(s => Path.Combine(root, s)).Where(Directory.Exists)
            .SelectMany(Directory.GetFiles).Select(Path.GetFileName).Distinct().Order().Select(n => (JsonNode)n).ToArray();
    }

    // Counts under caladdine's aliases (distinct(col) counts distinct values); calsgroup splits them as alias_value.
    JsonNode Fast(JsonObject d)
    {
        IEnumerable<JsonObject> rows = Tab(m_notes, Db(d));
        foreach (var w in d["wheres"] as JsonArray ?? new JsonArray())
            rows = rows.Where(r => Match(r, w?["note"]?["w"] as JsonObject)).ToList();
        string group = Str(d["calsgroup"]);
        var list = new JsonObject();
        foreach (var kv in d["caladdine"] as JsonObject ?? new JsonObject())
        {
            string alias = Str(kv.Value);
            bool distinct = kv.Key.StartsWith("distinct(") && kv.Key.EndsWith(")");
            string col = distinct ? kv.Key[9..^1] : kv.Key;
            if (group == "") list[alias] = 0;
            foreach (var grp in rows.GroupBy(r => group == "" ? "" : Num(S(r, group))))
            {
                var values = grp.Select(r => S(r, col)).Where(v => v != "");
                list[group == "" ? alias : alias + "_" + grp.Key] = distinct ? values.Distinct().Count() : values.Count();
            }
        }
        return new JsonObject { ["list"] = list };
    }

    JsonNode FileGet(string path)
    {
        string name = path.Split('/').Last();
        if (!path.Contains("temp/") || !m_settings.TryGetValue(name, out var values)) throw new Fail(301);
        return new JsonObject { ["text"] = values.ToJsonString(Out) };
    }

    /// <summary>Bytes for GET .../data|temp|other/webNo/rest: the file under files/, else a temp *.chao setting; null for 404.</summary>
    public byte[] File(string urlPath)
    {
        var seg = urlPath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
        int i = Array.FindIndex(seg, s => s == "data" || s == "temp" || s == "other");
        if (i < 0 || seg.Length < i + 3 || seg.Any(s => s == ".." || s == "." || s.Contains('\\'))) return null;
        string full = Path.Combine(m_files, string.Join('/', seg[i..]));
        if (System.IO.File.Exists(full)) return System.IO.File.ReadAllBytes(full);
        if (seg[i] == "temp" && seg.Length == i + 3 && m_settings.TryGetValue(seg[i + 2], out var values))
            return Encoding.UTF8.GetBytes(values.ToJsonString(Out));
        return null;
    }

    // ---------------------------------------------------------------- user edits

    JsonNode UserEdit(JsonObject me, JsonObject d)
    {
        var where = d["where"] as JsonObject;
        string target = Str(where?["guid_id"] ?? where?["id"]).TrimStart('\u0001');
        if (target != S(me, "guid_id")) throw new Fail(202);
        foreach (var kv in d["dat"] as JsonObject ?? throw new Fail(403))
        {
            var v = kv.Value;
            switch (kv.Key)
            {
                case "_active": Active(me); break;
                case "_sendExam": SendExam(me, v as JsonObject); break;
                case "_hongbao":
                    double prize = Math.Round(0.01 + Random.Shared.NextDouble() * 0.29, 3);
                    Add(me, "money", prize);
                    me["hongbao_money"] = Fmt(prize);
                    Gold(me, 6, prize);
                    break;
                case "_sendTask": SendTask(me, Str(v)); break;
                case "_readSysLetter": me["read_sysletter_id"] = Str(v); break;
                case "_sendCode": SendCode(me, Str(v)); break;
                case "_sendSms": GameServer.Say("SMS to " + Str(v) + ": " + S(me, "name") + "邀请您一起来答题赚金币 (not sent: no SMS service here)"); break;
                case "_link": Link(me, v as JsonObject); break;
                case "_blink": Blink(me, v as JsonObject); break;
                case "_parent": Parent(me); break;
                case "_fenhong": Fenhong(me); break;
                default:
                    if (kv.Key.StartsWith("_")) Console.WriteLine("[server] userEdit: command " + kv.Key + " ignored");
                    else if (Locked.Contains(kv.Key) || kv.Key.StartsWith("exam_")) throw new Fail(202);
                    else me[kv.Key] = Str(v);
                    break;
            }
        }
        return new JsonObject();
    }

    void Active(JsonObject me)
    {
        var active = Tab(m_notes, "temp_active");
        long today = Seconds(DateTime.Today);
        if (!active.Any(r => S(r, "guid_id") == S(me, "guid_id") && Dbl(S(r, "create_time")) >= today))
            NewNote(active, "temp_active", "1", me);
    }

    void SendExam(JsonObject me, JsonObject v)
    {
        string id = Str(v?["id"]), tick = Str(v?["tick"]);
        var question = Tab(m_tables, "temp_exoption").Find(r => S(r, "id") == id);
        if (question == null || (tick != "Y" && tick != "N" && tick != "C")) throw new Fail(403);
        me["exam_id"] = id;
        if (tick == "Y")
        {
            double prize = ExamPrize(me);
            Add(me, "money", prize);
            Gold(me, 4, prize);
            Add(me, "exam_win_count", 1);
            Add(me, "exam_comb", 1);
            Milestone(me, Int(me["exam_win_count"], 0));
        }
        else if (tick == "N")
        {
            // A wrong answer breaks the streak and pays the question's author (a VIP right, PageVip).
            me["exam_comb"] = "0";
            Add(question, "fail_count", 1);
            var author = User(S(question, "guid_id"));
            if (author != null && author != me)
            {
                double reward = Setting("vip_reward_value", 1);
                Add(question, "fail_reward", reward);
                Add(author, "money", reward);
                Gold(author, 9, reward);
            }
        }
        Add(me, "exam_count", 1);
    }

    // The prize PageExam shows for the question on screen, from exam_value and children_reward_value.
    double ExamPrize(JsonObject me)
    {
        double start = Setting("exam_value", 0), bounty = Setting("exam_value", 1), factor = Setting("exam_value", 4);
        int cap = (int)Setting("exam_value", 3), number = Int(me["exam_count"], 0) + 1, total = 0, tier = 0;
        foreach (string part in Str(m_settings["exam_value.chao"][5]).Split('|'))
        {
            if (!int.TryParse(part, out tier)) continue;
            total += tier;
            if (number < total) break;
            bounty *= factor;
        }
        if (tier > 0 && number > total) bounty *= Math.Pow(factor, (number - total) / tier);
        bounty = Math.Max(0.001, bounty);
        int perGroup = Math.Max(1, (int)Setting("children_reward_value", 0));
        double promote = Setting("children_reward_value", 1);
        return Math.Round(Math.Pow(promote + 1, Int(me["exam_share"], 0) / perGroup) * bounty + Math.Min(Int(me["exam_comb"], 0), cap) * start, 3);
    }

    // First right answer: counts as a share for the parent. Twentieth: invite coins up three levels.
    void Milestone(JsonObject me, int wins)
    {
        var parent = User(S(me, "parent_guid_id"));
        if (parent == null || (wins != 1 && wins != 20)) return;
        if (wins == 1) { Add(parent, "exam_share", 1); return; }
        for (int level = 0; level < 3 && parent != null && parent != me; level++)
        {
            double reward = Setting("children_reward_value", 2 + level) * (S(parent, "is_vip") == "Y" ? 1 + Setting("vip_reward_value", 0) : 1);
            Add(parent, "money_join", reward);
            Add(parent, "children_money_join", reward);
            if (level == 0) Add(me, "gold_parent_all", reward);
            Gold(parent, 5, reward);
            parent = User(S(parent, "parent_guid_id"));
        }
    }

    void SendTask(JsonObject me, string id)
    {
        var task = Tab(m_tables, "temp_task").Find(r => S(r, "id") == id) ?? throw new Fail(301);
        if (S(me, "done_task_ids").Split('|').Contains(id)) throw new Fail(401);
        me["done_task_ids"] = S(me, "done_task_ids") + id + "|";
        double cost = Dbl(S(task, "cost"));
        Add(me, "money", cost);
        Gold(me, 3, cost);
    }

    void SendCode(JsonObject me, string phone)
    {
        if (!Regex.IsMatch(phone, @"^1[34578]\d{9}$")) throw new Fail(403);
        string code = Random.Shared.Next(100000, 1000000).ToString();
        string today = DateTime.Now.ToString("yyyyMMdd");
        me["phone_code_count"] = (S(me, "phone_code_date") == today ? Int(me["phone_code_count"], 0) + 1 : 1).ToString();
        me["phone_code_date"] = today;
        me["phone_code_time"] = Now().ToString();
        me["phone_code"] = Md5(phone + "|" + code);
        GameServer.Say("SMS to " + phone + ": 您的验证码是" + code + "，一小时内有效。 (not sent: no SMS service here)");
    }

    void Link(JsonObject me, JsonObject v)
    {
        string phone = Str(v?["phone"]), code = Str(v?["code"]);
        bool fresh = Now() - Dbl(S(me, "phone_code_time")) <= 3600;
        if (!fresh || S(me, "phone_code") == "" || !Md5(phone + "|" + code).Equals(S(me, "phone_code"), StringComparison.OrdinalIgnoreCase))
            throw new Fail(401);
        G(me)["my_phone"] = phone;
        me["phone_code"] = "";
    }

    // Binds a WeChat account to this user unless another user has it (the login that follows then answers that user).
    void Blink(JsonObject me, JsonObject v)
    {
        string union = Str(v?["unionid"]);
        if (union == "") throw new Fail(403);
        var guids = Tab(m_tables, "guid");
        var mine = guids.Find(r => S(r, "id") == S(me, "guid_id"));
        var owner = guids.Find(r => S(r, "pass_weixin") == union);
        if (owner != null && owner != mine) return;
        mine["pass_weixin"] = union;
        G(me)["type"] = "weixin";
        G(me)["wx_appid"] = Str(v["openid"]);
        if (Str(v["nickname"]) != "") me["name"] = Str(v["nickname"]);
        if (Str(v["headimgurl"]) != "") GameServer.Say("would fetch the WeChat head image " + Str(v["headimgurl"]) + " (not fetched here)");
    }

    void Parent(JsonObject me)
    {
        string will = S(me, "parent_guid_id_will");
        if (S(me, "parent_guid_id") == "0" && will != "0" && will != S(me, "guid_id") && User(will) != null)
            me["parent_guid_id"] = will;
    }

    // VIP dividend, once a day: vip_reward_value[2] gold for every 1000 active users today.
    void Fenhong(JsonObject me)
    {
        string today = DateTime.Now.ToString("yyyyMMdd");
        if (S(me, "is_vip") != "Y" || S(me, "fenhong_date") == today) return;
        me["fenhong_date"] = today;
        long since = Seconds(DateTime.Today);
        int users = Tab(m_notes, "temp_active").Where(r => Dbl(S(r, "create_time")) >= since).Select(r => S(r, "guid_id")).Distinct().Count();
        double share = Math.Round(users / 1000.0 * Setting("vip_reward_value", 2), 3);
        if (share <= 0) return;
        Add(me, "money", share);
        Gold(me, 8, share);
    }

    // ---------------------------------------------------------------- shop and notes

    JsonNode NoteAdd(JsonObject me, JsonObject d)
    {
        string db = Db(d), sid = Str(d["id"]);
        var notes = Tab(m_notes, db);
        var note = new JsonObject();
        foreach (var kv in d["dat"] as JsonObject ?? new JsonObject())
            if (!kv.Key.StartsWith("_")) note[kv.Key] = Str(kv.Value);
        if (db == "temp_cashset" || db == "temp_cashjoin")
        {
            string field = db == "temp_cashset" ? "money" : "money_join";
            double cost = Dbl(S(note, "cost"));
            if (cost <= 0 || cost > Dbl(S(me, field))) throw new Fail(401);
            Add(me, field, -cost);
            if (db == "temp_cashset") Gold(me, 1, cost);
            GameServer.Say("withdrawal of " + Fmt(cost) + " yuan for user " + S(me, "guid_id") + " waits for review (no payout service here)");
        }
        else if (db == "temp_vip" || db == "temp_chongzhi")
        {
            var item = Tab(m_tables, db).Find(r => S(r, "id") == sid) ?? throw new Fail(301);
            if (S(me, db == "temp_vip" ? "is_vip" : "is_procurator") == "Y") throw new Fail(303);
            note["cost"] = S(item, "cost");
        }
        return new JsonObject { ["oid"] = NewNote(notes, db, sid, me, note) };
    }

    JsonNode NoteEdit(JsonObject me, JsonObject d)
    {
        string oid = Str(d["oid"]);
        var note = Tab(m_notes, Db(d)).Find(r => S(r, "oid") == oid && S(r, "guid_id") == S(me, "guid_id")) ?? throw new Fail(301);
        foreach (var kv in d["dat"] as JsonObject ?? new JsonObject())
            if (!kv.Key.StartsWith("_") && kv.Key != "oid" && kv.Key != "guid_id") note[kv.Key] = Str(kv.Value);
        return new JsonObject();
    }

    JsonNode ShopAdd(JsonObject me, JsonObject d)
    {
        var rows = Tab(m_tables, Db(d));
        var row = new JsonObject { ["id"] = NextId(rows).ToString() };
        foreach (var kv in d["dat"] as JsonObject ?? throw new Fail(403)) row[kv.Key] = Str(kv.Value);
        row["guid_id"] = S(me, "guid_id");
        row["create_time"] = Now().ToString();
        if (Db(d) == "temp_exoption")
        {
            var options = JsonNode.Parse(S(row, "detail")) as JsonArray;
            if (S(row, "title") == "" || options == null || options.Count(o => Str(o?["c"]) == "Y") != 1) throw new Fail(403);
            row["is_verify"] = "Y";
            row["is_up"] = "N";
            row["fail_count"] = "0";
            row["fail_reward"] = "0";
            Console.WriteLine("[server] question " + S(row, "id") + " from user " + S(me, "guid_id") + " waits for review");
        }
        rows.Add(row);
        return new JsonObject { ["id"] = S(row, "id") };
    }

    // Prepay fields for the phone's WeChat SDK. Nothing here ever marks an order paid.
    JsonNode Pay(JsonObject me, JsonObject d)
    {
        var notes = Tab(m_notes, Db(d));
        double total = 0;
        foreach (var oid in d["oids"] as JsonArray ?? throw new Fail(403))
        {
            var note = notes.Find(r => S(r, "oid") == Str(oid) && S(r, "guid_id") == S(me, "guid_id")) ?? throw new Fail(304);
            if (S(note, "o_state") != "A") throw new Fail(303);
            total += Dbl(S(note, "cost"));
        }
        string nonce = Hex(16), prepay = "wx" + DateTime.Now.ToString("ddHHmmss") + Hex(12);
        int stamp = (int)Now();
        string sign = Md5("appid=" + m_appId + "&noncestr=" + nonce + "&package=Sign=WXPay&partnerid=" + m_partner +
            "&prepayid=" + prepay + "&timestamp=" + stamp).ToUpperInvariant();
        GameServer.Say("WeChat Pay: would order " + Fmt(total) + " yuan for user " + S(me, "guid_id") + " (" + Db(d) + "); payment happens only on a phone");
        return new JsonObject
        {
            ["appId"] = m_appId, ["partnerid"] = m_partner, ["prepayid"] = prepay, ["package"] = "Sign=WXPay",
            ["nonceStr"] = nonce, ["timeStamp"] = stamp, ["paySign"] = sign,
        };
    }

    // Uploaded files go to a temp folder per user and dir; Add stores one form file, Control lists (or clears) them.
    JsonNode Upload(bool add, JsonObject me, JsonObject d, Dictionary<string, byte[]> form)
    {
        string dir = Path.Combine(m_uploads, S(me, "guid_id"), Regex.Replace(Str(d["dir"]), "[^A-Za-z0-9_]", "_"));
        Directory.CreateDirectory(dir);
        if (add)
        {
            if (!form.TryGetValue(Str(d["uploadFileName"]), out var bytes)) throw new Fail(403);
            if (Directory.GetFiles(dir).Length >= Int(d["maxCount"], 9)) throw new Fail(302);
            string name = Hex(8) + ".jpg";
            System.IO.File.WriteAllBytes(Path.Combine(dir, name), bytes);
            return new JsonObject { ["name"] = name };
        }
        if (Str(d["clean"]) == "true")
            foreach (string f in Directory.GetFiles(dir)) System.IO.File.Delete(f);
        return new JsonObject { ["list"] = new JsonArray(Directory.GetFiles(dir).Select(f => (JsonNode)Path.GetFileName(f)).ToArray()) };
    }

    // ---------------------------------------------------------------- helpers

    // A note row: id, oid (yyyyMM_id), <table>_id, guid_id, o_state A, create_time, plus the given fields.
    static string NewNote(List<JsonObject> notes, string db, string sid, JsonObject me, JsonObject fields = null)
    {
        string id = NextId(notes).ToString();
        var note = new JsonObject
        {
            ["id"] = id, ["oid"] = DateTime.Now.ToString("yyyyMM") + "_" + id, [db + "_id"] = sid,
            ["guid_id"] = S(me, "guid_id"), ["o_state"] = "A", ["create_time"] = Now().ToString(),
        };
        foreach (var kv in (fields ?? new JsonObject()).ToList())
            if (kv.Key != "id" && kv.Key != "oid" && kv.Key != "guid_id") note[kv.Key] = Str(kv.Value);
        notes.Add(note);
        return S(note, "oid");
    }

    // A gold record (ConfigMain.GetGoldLookName's codes) in temp_goldlook.
    void Gold(JsonObject user, int code, double amount)
    {
        NewNote(Tab(m_notes, "temp_goldlook"), "temp_goldlook", code.ToString(), user,
            new JsonObject { ["o_state"] = "C", ["cost"] = Fmt(amount) });
    }

    double Setting(string name, int index)
    {
        var values = m_settings[name + ".chao"];
        return index < values.Count ? Dbl(Str(values[index])) : 0;
    }

    static List<JsonObject> Tab(Dictionary<string, List<JsonObject>> set, string name)
    {
        if (!set.TryGetValue(name, out var rows)) set[name] = rows = new List<JsonObject>();
        return rows;
    }

    static string Db(JsonObject d)
    {
        string db = Str(d["dbName"]);
        if (!Regex.IsMatch(db, "^temp_[a-z_]+$")) throw new Fail(202);
        return db;
    }

    static JsonObject G(JsonObject user)
    {
        if (user["_g"] is not JsonObject g) user["_g"] = g = new JsonObject();
        return g;
    }

    static string Str(JsonNode n)
    {
        if (n == null) return "";
        if (n is JsonValue v && v.TryGetValue(out string s)) return s;
        if (n is JsonValue w && w.GetValueKind() == JsonValueKind.Number) return Num(w.ToJsonString());
        return n.ToJsonString();
    }

    static string S(JsonObject row, string col) => Str(row[col]);
    static int Int(JsonNode n, int fallback) => int.TryParse(Str(n), NumberStyles.Integer, Inv, out int i) ? i : fallback;
    static double Dbl(string s) => double.TryParse(s, NumberStyles.Float, Inv, out double d) ? d : 0;
    static string Num(string s) => double.TryParse(s, NumberStyles.Float, Inv, out double d) ? Math.Round(d, 6).ToString(Inv) : s;
    static string Fmt(double d) => Math.Round(d, 3).ToString(Inv);
    static void Add(JsonObject row, string col, double amount) => row[col] = Fmt(Dbl(S(row, col)) + amount);
    static int NextId(List<JsonObject> rows) => rows.Select(r => Int(r["id"], 0)).DefaultIfEmpty(0).Max() + 1;
    static long Seconds(DateTime t) => (long)(t - new DateTime(1970, 1, 1, 8, 0, 0)).TotalSeconds;
    static long Now() => Seconds(DateTime.Now);
    static string Hex(int bytes) => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(bytes));
    static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
}
