// Stand-in for the GalvoTra release server: it serves the packages galvotra-<version>.tar.gz of
// the folder it is given and answers manifest requests with a package's version, URL and SHA-256,
// computed from the file. Every package counts as a release of every channel.
// Start: dotnet run stubs/ReleaseServer/ReleaseServer.cs -- <folder> --urls http://127.0.0.1:5090
#:sdk Microsoft.NET.Sdk.Web
#:property PublishAot=false
using System.Security.Cryptography;

var folder = Path.GetFullPath(args[0]);
var app = WebApplication.CreateSlimBuilder(args[1..]).Build();
app.MapGet("/manifest", (string? version) =>
{
    var packages = Directory.GetFiles(folder, "galvotra-*.tar.gz")
        .Select(path => (Version: Path.GetFileName(path)["galvotra-".Length..^".tar.gz".Length], Path: path))
        .ToList();
    var (found, path) = version != null
        ? packages.FirstOrDefault(x => x.Version == version)
        : packages.MaxBy(x => Version.TryParse(x.Version.Split('-', '+')[0], out var v) ? v : new Version());
    if (path == null)
        return Results.NotFound();
    using var stream = File.OpenRead(path);
    var sha256 = Convert.ToHexString(SHA256.HashData(stream));
    return Results.Text($$"""{"version":"{{found}}","url":"packages/{{Path.GetFileName(path)}}","sha256":"{{sha256}}"}""",
        "application/json");
});
app.MapGet("/packages/{name}", (string name) =>
    Results.File(Path.Combine(folder, Path.GetFileName(name)), "application/gzip"));
app.Run();
