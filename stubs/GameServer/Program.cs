// Stand-in for the game server and CDN: a loopback HTTPS program (certificate made at start) that answers the
// status check, the notice pages, the API calls (encoded as the game's ConvertUtil does) and the CDN files.
// Usage: dotnet GameServer.dll --port 47433 --data <state folder> --resources <repo>/Resources
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
var config = builder.Configuration;
int port = config.GetValue("port", 47433);
string dataDir = Path.GetFullPath(config["data"] ?? "GameServerData");
Directory.CreateDirectory(dataDir);
Crypto.Key = Encoding.UTF8.GetBytes(config["salt"]);
var data = new GameData(config["resources"] ?? "Resources", dataDir, port);
var state = State.Load(dataDir);

var cert = MakeCertificate();
builder.WebHost.ConfigureKestrel(k => k.ListenLocalhost(port, l => l.UseHttps(cert)));
var app = builder.Build();
string host = "localhost:" + port, cdn = "https://" + host + "/cdn/";

app.Use(async (ctx, next) => {
	await next();
	if (!ctx.Request.Path.StartsWithSegments("/api"))
		Console.WriteLine($"{ctx.Request.Method} {ctx.Request.Path} {ctx.Response.StatusCode}");
});

app.MapGet("/udw/check.php", () => Json(new Dictionary<string, object> {
	["Code"] = 0, ["Msg"] = "", ["Url"] = host,
	["ext"] = $"{cdn}|{data.DbVersion}|{data.L10nVersion}",
	["data"] = new Dictionary<string, object> { ["versionStatus"] = "1" },
}));
// The notices of appsettings.json: their lists, pages and images (HandlersLobby.cs).
Handlers.MapNotices(app, config, host);
Handlers.MapEnding(app, config, host);
app.MapGet("/promotion", () => Results.Bytes(data.Promotion, "application/json"));
// The promotion list's images, plain ones (the art is missing).
app.MapGet("/cdn/promotion/{file}", (string file) => Encoding.UTF8.GetString(data.Promotion).Contains("/cdn/promotion/" + file + "\"")
	? Results.Bytes(Handlers.NoticePng(256, 128, new byte[] { 200, 200, 200 }), "image/png") : Results.NotFound());

app.MapGet("/cdn/ldb/{file}", (string file) => file == data.DbVersion + ".png" ? Results.Bytes(data.Db, "image/png") : Results.NotFound());
app.MapGet("/cdn/loc/{file}", (string file) => file == data.L10nVersion + ".zip" ? Results.Bytes(data.L10nZip, "application/zip") : Results.NotFound());
// A bundle of the list (version 1) carries only its name here: its assets ship under Resources/<bundle name>/.
app.MapGet("/cdn/bundle/android/{**file}", (string file) => file.EndsWith("_v1") && data.Bundles.Contains(file[..^3])
	? Results.Bytes(Encoding.UTF8.GetBytes(file[..^3]), "application/octet-stream") : Results.NotFound());
// Lobby maps (mapc) and stage tracks (maps) as shipped.
app.MapGet("/cdn/{dir:regex(^(mapc|maps)$)}/{file}", (string dir, string file) => {
	string path = Path.Combine(data.ServerDir, dir, Path.GetFileName(file));
	return File.Exists(path) ? Results.File(path, "application/json") : Results.NotFound();
});

app.MapPost("/api/{file}", async (string file, HttpRequest http) => {
	if (!Handlers.Api.TryGetValue(file, out var api)) {
		Console.WriteLine($"API {file} unknown");
		return Results.NotFound();
	}
	var form = await http.ReadFormAsync();
	var r = new Req { State = state, Data = data, Config = config };
	string text;
	try { text = Crypto.Decode(form["_p"].ToString()); }
	catch (FormatException) {
		Console.WriteLine($"API {api.Key} bad _p");
		return Results.BadRequest();
	}
	foreach (var kv in text.Split('&')) {
		int eq = kv.IndexOf('=');
		if (eq > 0) r.P[kv[..eq]] = kv[(eq + 1)..];
	}
	// Plain form fields beside _p (DRequestParam.form.AddField, e.g. a result's action log al), as sent.
	foreach (var kv in form)
		if (kv.Key != "_p") r.P[kv.Key] = kv.Value.ToString();
	// Multipart file fields (WWWForm.AddBinaryData, e.g. a race's ghost), as sent.
	foreach (var f in form.Files) {
		using var ms = new MemoryStream();
		await f.CopyToAsync(ms);
		r.Files[f.Name] = ms.ToArray();
	}
	Dictionary<string, object> reply;
	lock (state) {
		r.Me = state.Find(r.Int("uid", -1));
		reply = api.Run(r);
		reply["_tm"] = (int)r.Now;
		state.Save();
	}
	Console.WriteLine($"API {api.Key} uid={r.Me?.Uid.ToString() ?? r.Get("uid")} {r.Result}");
	return Results.Text(Crypto.Encode(JsonSerializer.Serialize(reply)), "text/plain");
});

await app.StartAsync();
Console.WriteLine($"GameServer listening on https://{host}");
await app.WaitForShutdownAsync();

// Field names as written (the game's readers are case-sensitive).
static IResult Json(object value) => Results.Text(JsonSerializer.Serialize(value), "application/json");

static X509Certificate2 MakeCertificate()
{
	using var rsa = RSA.Create(2048);
	var req = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
	var san = new SubjectAlternativeNameBuilder();
	san.AddDnsName("localhost");
	san.AddIpAddress(IPAddress.Loopback);
	req.CertificateExtensions.Add(san.Build());
	req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
	using var made = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
	return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pkcs12), null);
}
