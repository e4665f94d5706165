// A small working replacement of the prototype-sharing service the app signs in to (cloud, business and on-premises
// alike), serving what the client calls from the data folder: users and their passwords, workspaces with folders and
// shortcuts, and each prototype's pages and sitemap. Sign-in issues a token per session, checked from the utoken cookie;
// prototype pages are served under the token; archives are built from a prototype's folder on request (zip, or tar.gz
// when the server's version is below 1.0.0.177); a stand-in for the single sign-on service redirects with a token.
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 --data stubs/Server/data
//     [--version 1.0.0.200] [--saml true] [--ldap true]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Text.Json.Serialization;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var data = new Data(Path.GetFullPath(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data")));
var version = new Version(builder.Configuration["version"] ?? "1.0.0.200");
var saml = builder.Configuration.GetValue("saml", false);
var ldap = builder.Configuration.GetValue("ldap", false);
var sessions = new ConcurrentDictionary<string, User>();
var archives = new ConcurrentDictionary<string, (string Key, User Owner, byte[] Bytes, bool Tar)>();

string Base(HttpRequest request) => $"{request.Scheme}://{request.Host}";
User Session(HttpRequest request) => request.Cookies.TryGetValue("utoken", out var token) && sessions.TryGetValue(token, out var user) ? user : null;
string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
IResult Refused(string message) => Results.Json(new { success = false, message });
// Listings keep the names of the client's ResponseJsonObjects.
IResult Listed(object listing) => Results.Json(new { success = true, data = listing }, new JsonSerializerOptions());

// Fields are read from a posted form, or from the query of a GET.
async Task<string> Field(HttpRequest request, string name) =>
    request.HasFormContentType ? (string)(await request.ReadFormAsync())[name] : (string)request.Query[name];

async Task<IResult> Login(HttpRequest request)
{
    var email = await Field(request, "loginEmail");
    var user = data.Users().FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
    if (user != null && user.Sso)
    {
        return Results.Json(new { success = true, message = "saml login", redirecturl = Base(request) + "/sso/login?idp=quaratia", userId = user.Id, serverVersion = version.ToString() });
    }
    if (user == null || await Field(request, "loginPassword") != user.Hash)
    {
        return Refused("The email or password you entered is incorrect.");
    }
    var token = NewToken();
    sessions[token] = user;
    return Results.Json(new { success = true, message = "", userId = user.Id, authToken = token, serverVersion = version.ToString() });
}

app.MapPost("/user/dologin", Login);
app.MapGet("/user/dologin", Login);

IResult Auth(HttpRequest request)
{
    var user = Session(request);
    return user == null
        ? Refused("Your session has expired. Please sign in again.")
        : Results.Json(new { success = true, message = "", userId = user.Id, authToken = request.Cookies["utoken"], serverVersion = version.ToString() });
}

app.MapPost("/user/auth", Auth);
app.MapGet("/user/auth", Auth);

IResult Logout(HttpRequest request)
{
    if (request.Cookies.TryGetValue("utoken", out var token))
    {
        sessions.TryRemove(token, out _);
    }
    return Results.Json(new { success = true, message = "" });
}

app.MapPost("/user/logout", Logout);
app.MapGet("/user/logout", Logout);

async Task<IResult> ForgotPassword(HttpRequest request)
{
    var email = request.HasFormContentType ? (string)(await request.ReadFormAsync())["email"] : (string)request.Query["email"];
    return data.Users().Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase))
        ? Results.Json(new { success = true, message = "" })
        : Refused("We could not find an account with that email address.");
}

app.MapPost("/user/RPForgotPassword", ForgotPassword);
app.MapGet("/user/RPForgotPassword", ForgotPassword);

app.MapGet("/user/getconfig", (HttpRequest request) => Results.Json(new
{
    SamlUrl = saml ? Base(request) + "/sso/login?idp=quaratia" : "",
    LdapAuthenticationEnabled = ldap,
    Version = version.ToString(),
    ValdeRoOnPrem = true,
}, new JsonSerializerOptions()));

// Listings, shaped as the client's ResponseJsonObjects.
object Filesystem(Workspace w) => new { FilesystemId = w.Id, DisplayName = w.Name, CreatedOn = w.CreatedOn, IsDefaultFs = w.Name == "My Projects" };
object Listing(HttpRequest request, IEnumerable<Folder> folders, IEnumerable<Shortcut> shortcuts) => new
{
    Folders = folders.Select(f => new { FolderId = f.Id, FolderName = f.Name, f.CreatedOn, EntryCount = f.Folders.Count + f.Shortcuts.Count }),
    Shortcuts = shortcuts.Select(s => new
    {
        PrototypeUrl = Base(request) + "/" + s.Code, Shortcut = s.Code, s.Name, s.CreatedOn, ShortcutState = s.State, s.TargetPrototypeId,
        TargetPrototypeGenerationTimestamp = s.GeneratedOn, IsTeamProject = s.TeamProject, IsExpoProject = s.Expo, s.ResourceDirVersion,
    }),
};

app.MapGet("/fs/GetUserWorkspaces", (HttpRequest request) =>
{
    var user = Session(request);
    return user == null ? Refused("Please sign in.") : Listed(new { Filesystems = data.Workspaces(user).Select(Filesystem), Folders = new object[0], Shortcuts = new object[0] });
});

app.MapGet("/fs/GetFilesystemRootFolderContents", (HttpRequest request, Guid filesystemId) =>
{
    var user = Session(request);
    var workspace = user == null ? null : data.Workspaces(user).FirstOrDefault(w => w.Id == filesystemId);
    return workspace == null ? Refused("Workspace not found.") : Listed(new { FilesystemInfo = Filesystem(workspace), Listing = Listing(request, workspace.Folders, workspace.Shortcuts) });
});

app.MapGet("/fs/GetFolderContents", (HttpRequest request, Guid folderId) =>
{
    var user = Session(request);
    var folder = user == null ? null : data.Workspaces(user).SelectMany(w => Data.AllFolders(w.Folders)).FirstOrDefault(f => f.Id == folderId);
    return folder == null ? Refused("Folder not found.") : Listed(Listing(request, folder.Folders, folder.Shortcuts));
});

app.MapGet("/prototype/GetSitemap/{shortcut}", (HttpRequest request, string shortcut) =>
{
    var found = data.Find(Session(request), shortcut);
    return found == null ? Results.NotFound() : Results.Text(File.ReadAllText(Path.Combine(data.PrototypeDir(found), "sitemap.json")), "application/json");
});

// The prototype's pages, served for the session's token: 302 to the first page (start.html for RP9 and expo).
IResult PrototypeUrl(HttpRequest request, string shortcutText, string root)
{
    var found = data.Find(Session(request), shortcutText);
    if (found == null)
    {
        return Results.NotFound();
    }
    var page = File.Exists(Path.Combine(data.PrototypeDir(found), "start.html")) ? "start.html" : (root ?? "") + ".html";
    return Results.Redirect($"{Base(request)}/s/{request.Cookies["utoken"]}/{found.Code}/{page}?p={Uri.EscapeDataString(root ?? "")}");
}

app.MapGet("/prototype/GetPrettyPrototypeUrl", (HttpRequest request, string shortcutText, string root) => PrototypeUrl(request, shortcutText, root));
app.MapGet("/prototype/GetPrototypeUrl", (HttpRequest request, string shortcutText) => PrototypeUrl(request, shortcutText, ""));

app.MapGet("/s/{token}/{shortcut}/{**path}", (string token, string shortcut, string path) =>
{
    var found = sessions.TryGetValue(token, out var user) ? data.Find(user, shortcut) : null;
    var file = found == null ? null : Path.GetFullPath(Path.Combine(data.PrototypeDir(found), path ?? ""));
    if (file == null || !file.StartsWith(data.PrototypeDir(found) + Path.DirectorySeparatorChar) || !File.Exists(file))
    {
        return Results.Content("<html><head><title>Not available</title></head><body>This page is not available.</body></html>", "text/html", statusCode: found == null ? 403 : 404);
    }
    return Results.File(file, file.EndsWith(".html") ? "text/html" : "application/octet-stream");
});

// Archives of a prototype's folder, fetched by the client's download with the key in FileUrl, or with the cookie.
app.MapGet("/prototype/GenerateZipFile/{shortcut}", (HttpRequest request, string shortcut) =>
{
    var user = Session(request);
    var found = data.Find(user, shortcut);
    if (found == null)
    {
        return Refused("Prototype not found.");
    }
    var tar = version < new Version(1, 0, 0, 177);
    var id = Guid.NewGuid().ToString("N");
    var key = NewToken();
    archives[id] = (key, user, tar ? TarGz(data.PrototypeDir(found)) : Zip(data.PrototypeDir(found)), tar);
    return Listed(new { FileUrl = $"{Base(request)}/prototype/archive/{id}?key={key}" });
});

app.MapGet("/prototype/archive/{id}", (HttpRequest request, string id, string key) =>
{
    if (!archives.TryGetValue(id, out var archive) || (archive.Key != key && Session(request) != archive.Owner))
    {
        return Results.StatusCode(403);
    }
    return Results.File(archive.Bytes, archive.Tar ? "application/gzip" : "application/zip");
});

static byte[] Zip(string folder)
{
    using var memory = new MemoryStream();
    using (var zip = new ZipArchive(memory, ZipArchiveMode.Create))
    {
        foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
        {
            zip.CreateEntryFromFile(file, Path.GetRelativePath(folder, file).Replace('\\', '/'));
        }
    }
    return memory.ToArray();
}

static byte[] TarGz(string folder)
{
    using var memory = new MemoryStream();
    using (var gzip = new GZipStream(memory, CompressionLevel.Optimal))
    using (var tar = new TarWriter(gzip, TarEntryFormat.Ustar))
    {
        foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
        {
            tar.WriteEntry(file, Path.GetRelativePath(folder, file).Replace('\\', '/'));
        }
    }
    return memory.ToArray();
}

// A stand-in for the single sign-on (identity provider) service: a single-sign-on user is sent back with a token,
// anyone else with samlerror. With no user given it shows the sign-in page, whose form adds the user.
app.MapGet("/sso/login", (HttpRequest request, string user, string idp, string appRequestId) =>
{
    if (string.IsNullOrEmpty(user))
    {
        return Results.Content($"<html><head><title>Single sign-on</title></head><body><form method=\"get\" action=\"/sso/login\">"
            + $"<input type=\"hidden\" name=\"idp\" value=\"{idp}\"><input type=\"hidden\" name=\"appRequestId\" value=\"{appRequestId}\">"
            + "<input name=\"user\"><button>Sign in</button></form></body></html>", "text/html");
    }
    var account = data.Users().FirstOrDefault(u => u.Sso && string.Equals(u.Email, user, StringComparison.OrdinalIgnoreCase));
    if (account == null)
    {
        return Results.Redirect(Base(request) + "/sso/complete?samlerror=unknown_user");
    }
    var token = NewToken();
    sessions[token] = account;
    return Results.Redirect($"{Base(request)}/sso/complete?authToken={token}&userId={account.Id}");
});

app.MapGet("/sso/complete", () => Results.Content("<html><head><title>Single sign-on complete</title></head><body>You can return to the app.</body></html>", "text/html"));

app.Run();

record User(string Email, string Password, Guid Id, bool Sso)
{
    /// <summary>What the client sends: lowercase hex SHA-512 of "quaratia" and the clear password.</summary>
    public string Hash => Convert.ToHexString(SHA512.HashData(Encoding.UTF8.GetBytes("quaratia" + Password))).ToLowerInvariant();
}

// In the data files "shortcut" is the code.
record Shortcut([property: JsonPropertyName("shortcut")] string Code, string Name, string Prototype, Guid TargetPrototypeId, string State, bool TeamProject, bool Expo, int? ResourceDirVersion, DateTime CreatedOn, DateTime? GeneratedOn);

record Folder(Guid Id, string Name, DateTime CreatedOn, List<Folder> Folders, List<Shortcut> Shortcuts);

record Workspace(Guid Id, string Name, DateTime CreatedOn, List<string> Members, List<Folder> Folders, List<Shortcut> Shortcuts);

/// <summary>The data folder, read on each request so it can change while the server runs.</summary>
class Data
{
    private static readonly JsonSerializerOptions OPTIONS = new JsonSerializerOptions(JsonSerializerDefaults.Web);
    private readonly string _Folder;

    public Data(string folder)
    {
        _Folder = folder;
    }

    private T Read<T>(string name) => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(_Folder, name)), OPTIONS);

    public List<User> Users() => Read<List<User>>("users.json");

    public IEnumerable<Workspace> Workspaces(User user) => user == null
        ? Enumerable.Empty<Workspace>()
        : Read<List<Workspace>>("workspaces.json").Where(w => w.Members.Any(m => string.Equals(m, user.Email, StringComparison.OrdinalIgnoreCase)));

    public static IEnumerable<Folder> AllFolders(IEnumerable<Folder> folders) => folders.SelectMany(f => new[] { f }.Concat(AllFolders(f.Folders)));

    /// <summary>A shortcut the user can see, in any workspace or folder.</summary>
    public Shortcut Find(User user, string code) => Workspaces(user)
        .SelectMany(w => w.Shortcuts.Concat(AllFolders(w.Folders).SelectMany(f => f.Shortcuts)))
        .FirstOrDefault(s => s.Code == code);

    public string PrototypeDir(Shortcut shortcut) => Path.Combine(_Folder, "prototypes", shortcut.Prototype);
}
