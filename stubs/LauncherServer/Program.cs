// Stand-in for the product's own servers (build server, API with the browser sign-in, launcher setup
// version), run on this machine for the launcher: dotnet run --project stubs/LauncherServer [-- <data folder>]
// Serves the data folder as files and computes from it what the real servers would answer.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using Microsoft.Extensions.FileProviders;

// dotnet run starts it in its project folder, where its own data folder is.
var data = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
var tokens = new ConcurrentDictionary<string, UserEntry>();
var logLock = new object();
const string TokenCookie = "launcher_token";

var builder = WebApplication.CreateBuilder();
builder.WebHost.UseUrls("http://localhost:5080");
builder.Services.ConfigureHttpJsonOptions(options => options.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();
app.UseStaticFiles(new StaticFileOptions { FileProvider = new PhysicalFileProvider(data), ServeUnknownFileTypes = true });
// After the files, so that the catch-all page does not hide them.
app.UseRouting();

// Build server
app.MapGet("builds/index.json", () => Directory.GetDirectories(Path.Combine(data, "builds")).Select(Path.GetFileName).Order());
app.MapGet("builds/{version}/definition.json", (string version) => Definition(Path.Combine("builds", version)));
app.MapGet("updater/definition.json", () => Definition("updater"));

// Browser sign-in: the page posts the token, or why there is none, to the launcher's callback.
app.MapGet("token/openid", (string? callback) => Page("Sign in",
    $"""
    <form method="post">
      <input type="hidden" name="callback" value="{WebUtility.HtmlEncode(callback)}">
      <label>User name <input name="login" autofocus></label>
      <button>Sign in</button>
    </form>
    """));
app.MapPost("token/openid", async (HttpContext context) =>
{
    var form = await context.Request.ReadFormAsync();
    var user = Users().FirstOrDefault(entry => entry.Login == form["login"]);
    object answer = new { Message = $"Unknown user \"{form["login"]}\"." };

    if (user != null)
    {
        var token = Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(32));
        tokens[token] = user;
        context.Response.Cookies.Append(TokenCookie, token);
        answer = new { AccessToken = token };
    }

    return Page(user != null ? "Signed in, you can return to the launcher." : "Unknown user.",
        $"<script>fetch({JsonSerializer.Serialize(form["callback"].ToString())}, {{ method: 'POST', mode: 'no-cors', body: {JsonSerializer.Serialize(JsonSerializer.Serialize(answer))} }});</script>");
});
app.MapGet("token/openid/logout", (HttpContext context) =>
{
    if (context.Request.Cookies.TryGetValue(TokenCookie, out var token))
        tokens.TryRemove(token, out _);

    context.Response.Cookies.Delete(TokenCookie);
    return Page("Signed out.", "");
});

// API
app.MapGet("user", (HttpRequest request) =>
    SignedIn(request) is { } user ? Results.Ok(new { user.Name, user.Surname, user.Avatar }) : Results.Unauthorized());
app.MapGet("contractor", (HttpRequest request) =>
    SignedIn(request) is { } user ? Results.Ok(new { user.KodSkid, user.Skrot }) : Results.Unauthorized());
app.MapGet("slides", (HttpRequest request) => Directory.GetFiles(Path.Combine(data, "slides"), "*.png").Order()
    .Select((file, index) => new { Id = index + 1, Link = $"{request.Scheme}://{request.Host}/news/{index + 1}", ImageUrl = $"slides/{Path.GetFileName(file)}" }));
app.MapGet("maintenance", () => File.Exists(Path.Combine(data, "maintenance.json"))
    ? Results.Text(File.ReadAllText(Path.Combine(data, "maintenance.json")), "application/json")
    : Results.NoContent());
app.MapPost("telemetry", (HttpRequest request) => AppendToLog("telemetry", request));
app.MapPost("report", (HttpRequest request) => AppendToLog("report", request));

// The account, help and browser Designer pages.
app.MapFallback("{*path}", (HttpRequest request) => Page(request.Path, "<p>A page of the product's site.</p>"));

app.Run();

object Definition(string folder)
{
    var files = Path.Combine(data, folder, "files");
    var entries = Directory.Exists(files) ? Directory.GetFiles(files, "*", SearchOption.AllDirectories).Order() : Enumerable.Empty<string>();

    return new
    {
        Entries = entries.Select(file => new
        {
            RelativePath = Path.GetRelativePath(files, file).Replace('\\', '/'),
            Size = new FileInfo(file).Length,
            Hash = Convert.ToHexStringLower(SHA256.HashData(File.ReadAllBytes(file)))
        })
    };
}

UserEntry[] Users() => JsonSerializer.Deserialize<UserEntry[]>(File.ReadAllText(Path.Combine(data, "users.json")))!;

UserEntry? SignedIn(HttpRequest request)
{
    var authorization = request.Headers.Authorization.ToString();
    return authorization.StartsWith("Bearer ") && tokens.TryGetValue(authorization["Bearer ".Length..], out var user) ? user : null;
}

async Task<IResult> AppendToLog(string kind, HttpRequest request)
{
    var body = await new StreamReader(request.Body).ReadToEndAsync();

    lock (logLock)
        File.AppendAllText(Path.Combine(data, "requests.log"), $"{DateTime.Now:O} {kind} {body}{Environment.NewLine}");

    return Results.Ok();
}

IResult Page(string title, string body) => Results.Content(
    $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head>" +
    $"<body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>", "text/html");

record UserEntry(string Login, string Name, string Surname, string Avatar, string KodSkid, string Skrot);
