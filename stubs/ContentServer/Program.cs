// Stand-in for the content service that the app reaches through ZendenexAPI, so the app can be tried
// against a server on this machine. It answers every request path of ZendenexAPI from content.json
// beside it, and keeps accounts, push channels and shared items in memory. It is not the real service.
// Start: dotnet run --project stubs/ContentServer --urls http://127.0.0.1:5000
using System.Text.Json.Nodes;

var app = WebApplication.CreateBuilder(args).Build();
var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "content.json")))!.AsObject();
var users = new Dictionary<string, User>();
var shares = new List<JsonObject>();

// Requests name content by zid, actionid and sourceid, as the app's action items carry them.
string Key(HttpRequest r) => $"{r.Query["zid"]}/{r.Query["actionid"]}/{r.Query["sourceid"]}";
JsonObject? Find(string section, string key) => data[section]?[key]?.DeepClone().AsObject();

// Every "~/" in the data, also inside a list of addresses, is this server's address.
IResult Json(HttpRequest r, JsonNode body) => Results.Text(body.ToJsonString().Replace("~/", $"{r.Scheme}://{r.Host}/"), "application/json; charset=utf-8");

// Every reply carries its status (Status 1 success, 3 error).
IResult Reply(HttpRequest r, JsonObject body, int status = 1, string returnCode = "成功", bool noRetry = false, string statusName = "StatusInfo")
{
    body[statusName] = new JsonObject { ["Status"] = status, ["ReturnCode"] = returnCode, ["NoRetry"] = noRetry };
    return Json(r, body);
}

IResult Error(HttpRequest r, string reason, bool noRetry = true) => Reply(r, new JsonObject(), 3, reason, noRetry);

int Number(string? text, int fallback) => int.TryParse(text, out int n) && n > 0 ? n : fallback;

User? LoggedIn(HttpRequest r) => users.Values.FirstOrDefault(u => u.LoginStr == r.Query["LoginStr"]);

JsonObject Account(User user) => new() { ["LoginStr"] = user.LoginStr, ["UserName"] = user.Name, ["PassWord"] = user.Password };

// All action items in the data, wherever they stand.
IEnumerable<JsonObject> Actions(JsonNode? node) => node switch
{
    JsonObject o when o.ContainsKey("ActionType") => new[] { o },
    JsonObject o => o.SelectMany(p => Actions(p.Value)),
    JsonArray a => a.SelectMany(Actions),
    _ => Enumerable.Empty<JsonObject>()
};

string ActionKey(JsonObject a) => $"{a["ZID"]}/{a["ActionID"]}/{a["SourceID"]}";

app.MapGet("/api/zidlist", (HttpRequest r) => Reply(r, data["zidList"]!.DeepClone().AsObject()));

app.MapGet("/api/list", (HttpRequest r) =>
{
    JsonObject? list = Find("lists", Key(r));
    if (list == null)
    {
        return Error(r, "没有找到这个列表");
    }
    IEnumerable<JsonNode?> items = list["CItems"]?.AsArray().ToList() ?? new List<JsonNode?>();
    // A repeated parameter (a second category picked) counts by its last value.
    string keyword = r.Query["keyword"].LastOrDefault() ?? "";
    if (keyword != "")
    {
        items = items.Where(i => ((string?)i!["Title"] ?? "").Contains(keyword, StringComparison.OrdinalIgnoreCase));
    }
    string cata = r.Query["cata"].LastOrDefault() ?? "";
    if (cata != "")
    {
        items = items.Where(i => (string?)i!["cata"] == cata);
    }
    var all = items.ToList();
    int pageSize = Number(r.Query["PageSize"], 30), page = Number(r.Query["CurrentPage"], 1);
    list["CItems"] = new JsonArray(all.Skip((page - 1) * pageSize).Take(pageSize).Select(i => i!.DeepClone()).ToArray());
    if (page > 1)
    {
        list.Remove("LItems");
    }
    list["PageInfo"] = new JsonObject { ["TotalCounts"] = all.Count };
    return Reply(r, list);
});

app.MapGet("/api/show", (HttpRequest r) =>
{
    JsonObject? show = Find("shows", Key(r));
    return show == null ? Error(r, "没有找到这个内容") : Reply(r, show);
});

app.MapGet("/api/actionshow", (HttpRequest r) =>
{
    JsonObject? form = Find("forms", Key(r));
    return form == null ? Error(r, "没有找到这个表单") : Reply(r, form);
});

// A form's submit action: its required fields must be filled; any other action is done as named.
app.MapGet("/api/actionresult", (HttpRequest r) =>
{
    string key = Key(r);
    JsonObject? form = data["forms"]!.AsObject().Select(f => f.Value!.AsObject())
        .FirstOrDefault(f => Actions(f["ActionItems"]).Any(a => ActionKey(a) == key));
    if (form != null)
    {
        var missing = form["Items"]!.AsArray().Select(i => i!.AsObject())
            .Where(i => !(bool)(i["TextAllowEmpty"] ?? false) && string.IsNullOrWhiteSpace(r.Query[(string)i["ID"]!]))
            .Select(i => (string?)i["Description"]).ToList();
        return missing.Count > 0
            ? Error(r, "请填写：" + string.Join("、", missing), false)
            : Reply(r, new JsonObject(), 1, $"已提交“{form["Title"]}”");
    }
    JsonObject? action = Actions(data).FirstOrDefault(a => ActionKey(a) == key);
    return action == null ? Error(r, "没有这个操作") : Reply(r, new JsonObject(), 1, $"已完成：{action["ActionName"]}");
});

app.MapGet("/api/zactionitem", (HttpRequest r) =>
{
    JsonObject? action = Find("actionItems", r.Query["id"].ToString());
    return action == null ? Error(r, "没有找到这个行动项") : Reply(r, new JsonObject { ["ActionItem"] = action });
});

// The reply is the home layout's tile of that zid, a plain Item without a status; an unknown zid is not found.
app.MapGet("/api/ziditems", (HttpRequest r) =>
{
    JsonNode? item = data["zidList"]!["Items"]!.AsArray().FirstOrDefault(i => i!["ZID"]!.ToString() == r.Query["zid"]);
    return item == null ? Results.NotFound() : Json(r, item);
});

app.MapGet("/api/userregauto", (HttpRequest r) =>
{
    lock (users)
    {
        var user = new User { Name = "user" + Random.Shared.Next(100000, 999999), Password = Guid.NewGuid().ToString("N")[..8] };
        users[user.Name] = user;
        return Reply(r, Account(user), 1, "注册成功");
    }
});

app.MapGet("/api/userlogin", (HttpRequest r) =>
{
    lock (users)
    {
        if (!users.TryGetValue(r.Query["username"].ToString(), out User? user) || user.Password != r.Query["password"])
        {
            return Error(r, "用户名或密码错误");
        }
        user.LoginStr = Guid.NewGuid().ToString("N");
        return Reply(r, Account(user), 1, "登录成功");
    }
});

app.MapGet("/api/userpswedit", (HttpRequest r) =>
{
    lock (users)
    {
        User? user = LoggedIn(r);
        if (user == null || user.Password != r.Query["oldpassword"])
        {
            return Error(r, user == null ? "请先登录" : "原密码错误");
        }
        user.Password = r.Query["newpassword"].ToString();
        return Reply(r, Account(user), 1, "密码已修改");
    }
});

app.MapGet("/api/usernameedit", (HttpRequest r) =>
{
    lock (users)
    {
        User? user = LoggedIn(r);
        string name = r.Query["username"].ToString();
        if (user == null || user.Password != r.Query["password"])
        {
            return Error(r, user == null ? "请先登录" : "密码错误");
        }
        if (users.ContainsKey(name))
        {
            return Error(r, "用户名已被使用");
        }
        users.Remove(user.Name);
        user.Name = name;
        users[name] = user;
        return Reply(r, Account(user), 1, "用户名已修改为 " + name);
    }
});

app.MapGet("/api/apnsbind", (HttpRequest r) =>
{
    lock (users)
    {
        User? user = LoggedIn(r);
        if (user == null)
        {
            return Error(r, "请先登录", false);
        }
        user.Channel = r.Query["channel"].ToString();
        user.Expiration = long.TryParse(r.Query["expiration"], out long ms) ? ms : 0;
        return Reply(r, new JsonObject(), 1, "推送通道已绑定");
    }
});

app.MapGet("/api/share2aiid", (HttpRequest r) =>
{
    lock (shares)
    {
        shares.Add(new JsonObject { ["Action"] = r.Query["action"].ToString(), ["Title"] = r.Query["title"].ToString() });
        int id = shares.Count;
        return Reply(r, new JsonObject { ["AIID"] = id, ["URL"] = $"~/share/{id}" }, statusName: "Status");
    }
});

app.MapGet("/share/{id:int}", (int id) =>
{
    lock (shares)
    {
        return id < 1 || id > shares.Count ? Results.NotFound() : Results.Text((string?)shares[id - 1]["Title"] ?? "", "text/plain; charset=utf-8");
    }
});

// The image proxy that the app fetches pictures through (either spelling of the path: routes ignore case).
// A proxy address can stand unencoded before the picture's, so the last "u" names the picture.
app.MapGet("/utility/imageshow.ashx", (HttpRequest r) =>
{
    string? picture = r.Query["u"].LastOrDefault();
    return string.IsNullOrEmpty(picture) ? Results.NotFound() : Results.Redirect(picture);
});

// Pictures named in the data: a plain bitmap whose colour follows its name. Its rows of 160 pixels
// are 480 bytes, a multiple of 4, so they need no padding.
app.MapGet("/img/{name}", (string name) =>
{
    const int size = 160;
    int colour = name.Aggregate(17, (h, c) => h * 31 + c) & 0xFFFFFF;
    byte[] bmp = new byte[54 + size * size * 3];
    BitConverter.GetBytes((short)0x4D42).CopyTo(bmp, 0);
    BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
    BitConverter.GetBytes(54).CopyTo(bmp, 10);
    BitConverter.GetBytes(40).CopyTo(bmp, 14);
    BitConverter.GetBytes(size).CopyTo(bmp, 18);
    BitConverter.GetBytes(size).CopyTo(bmp, 22);
    BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
    BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
    for (int i = 54; i < bmp.Length; i += 3)
    {
        bmp[i] = (byte)colour;
        bmp[i + 1] = (byte)(colour >> 8);
        bmp[i + 2] = (byte)(colour >> 16);
    }
    return Results.File(bmp, "image/bmp");
});

app.Run();

sealed class User
{
    public string Name { get; set; } = "";
    public string Password { get; set; } = "";
    public string LoginStr { get; set; } = Guid.NewGuid().ToString("N");
    public string Channel { get; set; } = "";
    public long Expiration { get; set; }
}
