// Stands in for the remote document server: users and clients come from data.json, and each
// client's files live in a folder of their own under the storage folder given as --storage.
using System.Collections.Concurrent;
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

var data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), JsonSerializerOptions.Web)!;
var storage = Path.GetFullPath(app.Configuration["storage"] ?? "storage");
var tokens = new ConcurrentDictionary<string, UserRecord>();

UserRecord? Caller(HttpRequest request)
{
    var header = request.Headers.Authorization.ToString();
    return header.StartsWith("Bearer ") && tokens.TryGetValue(header["Bearer ".Length..], out var user) ? user : null;
}

// A client's folder on disk for a remote path such as "/Invoices/"; null for an unknown client.
string? LocalPath(int clientId, string remotePath) =>
    data.Clients.Any(client => client.Id == clientId)
        ? Path.Combine(storage, clientId.ToString(), remotePath.Replace('\\', '/').Trim('/'))
        : null;

app.MapPost("/api/TokenAuth/Authenticate", (SignIn signIn) =>
{
    var user = data.Users.FirstOrDefault(u => u.UserName == signIn.UserName && u.Password == signIn.Password);
    if (user == null)
    {
        return Results.Unauthorized();
    }
    var token = Guid.NewGuid().ToString("N");
    tokens[token] = user;
    return Results.Ok(new { result = new { accessToken = token } });
});

var api = app.MapGroup("/api/services/app").AddEndpointFilter(async (context, next) =>
    Caller(context.HttpContext.Request) == null ? Results.Unauthorized() : await next(context));

api.MapGet("/Session/GetCurrentLoginInformations", (HttpRequest request) =>
{
    var user = Caller(request)!;
    return Results.Ok(new { result = new { user = new { user.FullName, user.IsClient, user.IsAdmin, user.ProfilePictureUrl } } });
});

api.MapGet("/Clients", () => Results.Ok(new { result = data.Clients }));

api.MapGet("/Clients/{clientId:int}/Files", (int clientId, string path) =>
{
    var folder = LocalPath(clientId, path);
    if (folder == null)
    {
        return Results.NotFound();
    }
    var folders = Directory.Exists(folder) ? Directory.GetDirectories(folder).OrderBy(f => f) : Enumerable.Empty<string>();
    var files = Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f) : Enumerable.Empty<string>();
    var entries = folders.Select(f => new RemoteEntry(Path.GetFileName(f), "Folder", Directory.GetCreationTime(f), Directory.EnumerateFileSystemEntries(f).Any()))
        .Concat(files.Select(f => new RemoteEntry(Path.GetFileName(f), "File", File.GetCreationTime(f), false)));
    return Results.Ok(new { files = entries });
});

api.MapPost("/Clients/{clientId:int}/Folders", (int clientId, NewFolder newFolder) =>
{
    var parent = LocalPath(clientId, newFolder.ParentPath);
    if (parent == null)
    {
        return Results.NotFound();
    }
    Directory.CreateDirectory(Path.Combine(parent, newFolder.Name));
    return Results.Ok(new { });
});

api.MapPost("/Clients/{clientId:int}/Files", async (int clientId, HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var folder = LocalPath(clientId, form["folderPath"].ToString());
    var file = form.Files.GetFile("file");
    if (folder == null || file == null)
    {
        return Results.NotFound();
    }
    Directory.CreateDirectory(folder);
    using (var target = File.Create(Path.Combine(folder, Path.GetFileName(file.FileName))))
    {
        await file.CopyToAsync(target);
    }
    return Results.Ok(new { });
});

app.Run(app.Configuration["urls"] ?? "http://localhost:5187");

record UserRecord(string UserName, string Password, string FullName, bool IsClient, bool IsAdmin, string ProfilePictureUrl);
record ClientRecord(int Id, string ClientName);
record ServerData(List<UserRecord> Users, List<ClientRecord> Clients);
record SignIn(string UserName, string Password);
record NewFolder(string ParentPath, string Name);
record RemoteEntry(string Name, string Type, DateTime DateCreated, bool HasChild);
