// Stand-in for the storage manager that the agent reports each backup to (Services.RunClient):
// it lets every run start (CanRun true, a fresh CorrelationId, no StopNow) and prints each call
// with its Authorization header and body.
// Start: dotnet run stubs/StorageManager/StorageManager.cs -- --urls http://127.0.0.1:5080
#:sdk Microsoft.NET.Sdk.Web
#:property PublishAot=false

var builder = WebApplication.CreateSlimBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();
app.MapPost("/client/progress/{call}", async (string call, HttpRequest request) =>
{
    var body = await new StreamReader(request.Body).ReadToEndAsync();
    Console.WriteLine($"{DateTime.Now:T} {call} Authorization: {request.Headers.Authorization}");
    Console.WriteLine("  " + body);
    return call switch
    {
        "start" => Results.Text($$"""{"canRun":true,"correlationId":"{{Guid.NewGuid()}}"}""", "application/json"),
        "progress" => Results.Text("{}", "application/json"),
        _ => Results.Ok()
    };
});
app.Run();
