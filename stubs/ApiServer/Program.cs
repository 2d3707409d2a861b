// Stand-in for the product's web service, which cannot be had here: a Tastypie-style JSON API
// (users, teams, records with chunked uploads, firmware files), the update appcast, the web pages
// the program links to, and a root URL whose Date header gives the network time.
// Users (with passwords), teams, firmware and the announced program version come from seed.json
// beside this file; records and uploaded bytes live in memory only.
// Start: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:8000
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

var app = WebApplication.Create(args);
var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")))!;
var users = seed["users"]!.AsArray().Select(u => u!.AsObject()).ToList();
var teams = seed["teams"]!.AsArray().Select(t => t!.AsObject()).ToList();
var firmware = seed["firmware"]!.AsArray().Select(f => f!.AsObject()).ToList();
var records = new List<JsonObject>();
var uploads = new Dictionary<int, (byte[] Data, bool[] Have)>();
var gate = new object();

int Id(JsonNode node) => (int)node["id"]!;
string UserUri(JsonObject user) => $"/api/user/{Id(user)}/";
// The owner and the members of a team belong to it.
bool InTeam(JsonObject team, JsonObject user) =>
    (string?)team["owner"] == UserUri(user) || team["members"]!.AsArray().Any(m => (int)m! == Id(user));
JsonObject UserJson(JsonObject user)
{
    var json = user.DeepClone().AsObject();
    json.Remove("password");
    json["resource_uri"] = UserUri(user);
    return json;
}
byte[] FirmwareBytes(JsonObject file) => Enumerable.Range(0, (int)file["size"]!).Select(i => (byte)(i * 7 + 13)).ToArray();

// A Tastypie list: {"meta": {limit, next, offset, previous, total_count}, "objects": [...]}. The
// links keep the request's other parameters and end with "&limit=N&offset=M".
IResult Page(HttpRequest request, IEnumerable<JsonNode> items)
{
    var all = items.ToList();
    int limit = int.TryParse(request.Query["limit"], out var l) && l > 0 ? l : 20;
    int offset = int.TryParse(request.Query["offset"], out var o) ? o : 0;
    string Link(int at) => request.Path + "?" + string.Join("&", request.Query
        .Where(q => q.Key != "limit" && q.Key != "offset")
        .Select(q => q.Key + "=" + Uri.EscapeDataString(q.Value.ToString()))
        .Append($"limit={limit}&offset={at}"));
    return Results.Json(new JsonObject
    {
        ["meta"] = new JsonObject
        {
            ["limit"] = limit,
            ["next"] = offset + limit < all.Count ? Link(offset + limit) : null,
            ["offset"] = offset,
            ["previous"] = offset > 0 ? Link(Math.Max(0, offset - limit)) : null,
            ["total_count"] = all.Count
        },
        ["objects"] = new JsonArray(all.Skip(offset).Take(limit).Select(i => i.DeepClone()).ToArray())
    });
}

// HTTP Basic auth on every /api/ call except the firmware list; the signed-in user goes to Items.
app.Use(async (context, next) =>
{
    string path = context.Request.Path.Value ?? "";
    if (path.StartsWith("/api/") && !path.StartsWith("/api/firmware/"))
    {
        string header = context.Request.Headers.Authorization.ToString();
        string[] pair = header.StartsWith("Basic ")
            ? Encoding.UTF8.GetString(Convert.FromBase64String(header[6..])).Split(':', 2)
            : new string[0];
        var user = users.FirstOrDefault(u => pair.Length == 2
            && (string?)u["username"] == pair[0] && (string?)u["password"] == pair[1]);
        if (user == null)
        {
            context.Response.StatusCode = 401;
            context.Response.Headers.WWWAuthenticate = "Basic realm=\"api\"";
            return;
        }
        context.Items["user"] = user;
    }
    await next();
});

app.MapGet("/", () => "Dorribex stand-in web service\n");

// Every user in the teams of the signed-in account, itself included; ?username=U narrows it.
app.MapGet("/api/user/", (HttpContext context) =>
{
    var me = (JsonObject)context.Items["user"]!;
    string? username = context.Request.Query["username"];
    return Page(context.Request, users
        .Where(u => u == me || teams.Any(t => InTeam(t, me) && InTeam(t, u)))
        .Where(u => username == null || (string?)u["username"] == username)
        .Select(UserJson));
});

// Teams the account owns or belongs to, with the members as nested users.
app.MapGet("/api/team/", (HttpContext context) =>
{
    var me = (JsonObject)context.Items["user"]!;
    return Page(context.Request, teams.Where(t => InTeam(t, me)).Select(t => new JsonObject
    {
        ["id"] = Id(t),
        ["members"] = new JsonArray(t["members"]!.AsArray()
            .Select(m => (JsonNode)UserJson(users.First(u => Id(u) == (int)m!))).ToArray()),
        ["name"] = (string?)t["name"],
        ["owner"] = (string?)t["owner"],
        ["resource_uri"] = $"/api/team/{Id(t)}/"
    }));
});

// ?device=SERIAL&start=T&user=ID&start__gte=A&start__lte=B; only the given filters apply.
app.MapGet("/api/record/", (HttpRequest request) =>
{
    long? Number(string key) => long.TryParse(request.Query[key], out var v) ? v : null;
    string? device = request.Query["device"], user = request.Query["user"];
    long? start = Number("start"), from = Number("start__gte"), to = Number("start__lte");
    lock (gate)
    {
        return Page(request, records.Where(r =>
            (device == null || (string?)r["device"] == $"/api/device/{device}/")
            && (user == null || Id(r["user"]!).ToString() == user)
            && (start == null || (long)r["start"]! == start)
            && (from == null || (long)r["start"]! >= from)
            && (to == null || (long)r["start"]! <= to)));
    }
});

// The body holds the record's fields, "user" as a URI and "device" as "/api/device/SERIAL/".
app.MapPost("/api/record/", async (HttpRequest request) =>
{
    var body = (await JsonNode.ParseAsync(request.Body))!.AsObject();
    var user = users.FirstOrDefault(u => UserUri(u) == (string?)body["user"]);
    if (user == null)
    {
        return Results.BadRequest("unknown user");
    }
    lock (gate)
    {
        int id = records.Count + 1;
        var record = new JsonObject();
        foreach (var key in new[] { "data", "dev_id", "device", "end", "firmware_rev", "npages", "soft_protocole", "soft_uid", "start" })
        {
            record[key] = body[key]?.DeepClone();
        }
        record["data_status"] = null;
        record["id"] = id;
        record["n_uploaded_timelines"] = 0;
        record["resource_uri"] = $"/api/record/{id}/";
        record["status"] = "incomplete";
        record["user"] = UserJson(user);
        records.Add(record);
        return Results.Created($"/api/record/{id}/", record.DeepClone());
    }
});

// Content-Range: bytes A-B/TOTAL; the record turns complete once all TOTAL bytes are in.
app.MapPut("/api/record/{id:int}/upload/", async (int id, HttpRequest request) =>
{
    var range = Regex.Match(request.Headers.ContentRange.ToString(), @"^bytes (\d+)-(\d+)/(\d+)$");
    using var body = new MemoryStream();
    await request.Body.CopyToAsync(body);
    if (!range.Success)
    {
        return Results.BadRequest("Content-Range: bytes A-B/TOTAL expected");
    }
    int first = int.Parse(range.Groups[1].Value), last = int.Parse(range.Groups[2].Value), total = int.Parse(range.Groups[3].Value);
    if (body.Length != last - first + 1 || last >= total)
    {
        return Results.BadRequest("the body does not match Content-Range");
    }
    lock (gate)
    {
        var record = records.FirstOrDefault(r => Id(r) == id);
        if (record == null)
        {
            return Results.NotFound();
        }
        if (!uploads.TryGetValue(id, out var upload) || upload.Data.Length != total)
        {
            uploads[id] = upload = (new byte[total], new bool[total]);
        }
        body.ToArray().CopyTo(upload.Data, first);
        Array.Fill(upload.Have, true, first, (int)body.Length);
        if (upload.Have.All(h => h))
        {
            record["status"] = "complete";
        }
        return Results.Json(record.DeepClone());
    }
});

// No authentication on the firmware list and its downloads.
app.MapGet("/api/firmware/", (HttpRequest request) => Page(request, firmware.Select((f, i) => new JsonObject
{
    ["version"] = (string?)f["version"],
    ["file"] = $"/firmware/{f["file"]}",
    ["resource_uri"] = $"/api/firmware/{i + 1}/"
})));
app.MapGet("/firmware/{file}", (string file) => firmware.FirstOrDefault(f => (string?)f["file"] == file) is { } found
    ? Results.File(FirmwareBytes(found), "application/octet-stream", file)
    : Results.NotFound());

// The update feed announces the version in the seed; its download is a placeholder.
app.MapGet("/appcast.xml", (HttpRequest request) =>
{
    string version = (string)seed["appVersion"]!;
    string url = $"{request.Scheme}://{request.Host}/download/HxServices_{version}.zip";
    return Results.Content($"""
        <?xml version="1.0" encoding="utf-8"?>
        <rss version="2.0" xmlns:sparkle="http://www.andymatuschak.org/xml-namespaces/sparkle">
          <channel>
            <title>HxServices</title>
            <item>
              <title>HxServices {version}</title>
              <enclosure url="{url}" sparkle:version="{version}" type="application/octet-stream"/>
            </item>
          </channel>
        </rss>
        """, "application/xml");
});
app.MapGet("/download/{file}", (string file) =>
    Results.File(Encoding.UTF8.GetBytes("Stand-in installer.\n"), "application/octet-stream", file));

foreach (var (path, title) in new[] { ("/dashboard/", "Dashboard"), ("/signup/", "Sign up"), ("/password/reset/", "Reset password") })
{
    app.MapGet(path, () => Results.Content(
        $"<!DOCTYPE html><html><head><title>{title}</title></head><body><h1>{title}</h1><p>Stand-in page of the web service.</p></body></html>",
        "text/html"));
}

app.Run();
