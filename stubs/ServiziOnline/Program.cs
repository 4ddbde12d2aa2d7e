// Stand-in for the online services (ServiziOnline) as OnlineGateway (part 084) calls them:
//   GET  /onlinegateway/config/{idAttivazione}  the gateway's configuration (IDTenant, IDCloud, IsActive)
//   hub  /estroSignalR                          sends OnConnected, then SendMessage with the messages it is given
//   POST /onlinegateway/og-end                  the gateway's answer (a SendMessageReturn): kept and printed
// and, for whoever plays the online services' user:
//   POST /servizionline/send                    a SendMessageParam as JSON: zipped and sent to every connected gateway
//   GET  /onlinegateway/og-end                  the answers kept so far, as a JSON array
// Options (command line or environment): --urls (default http://127.0.0.1:51288), --IDTenant, --IDCloud,
// --IsActive, --MessageFile (a SendMessageParam JSON file sent to each gateway as it connects).
using System.Collections.Concurrent;
using Microsoft.AspNetCore.SignalR;
using ServiziOnline;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:51288");
}
builder.Logging.ClearProviders();
builder.Services.AddSignalR();
builder.Services.AddSingleton<ConcurrentQueue<string>>();

var app = builder.Build();

app.MapHub<EstroSignalRHub>("/estroSignalR");

app.MapGet("/onlinegateway/config/{idAttivazione:int}", (int idAttivazione, IConfiguration config) =>
{
    Console.WriteLine($"config asked for IdAttivazione {idAttivazione}");
    return Results.Json(new
    {
        IDTenant = config.GetValue("IDTenant", 1),
        IDCloud = config.GetValue("IDCloud", 1),
        LstDbsource = Array.Empty<object>(),
        IsActive = config.GetValue("IsActive", true)
    }, new System.Text.Json.JsonSerializerOptions());
});

app.MapPost("/onlinegateway/og-end", async (HttpRequest request, ConcurrentQueue<string> answers) =>
{
    string body = await new StreamReader(request.Body).ReadToEndAsync();
    answers.Enqueue(body);
    Console.WriteLine("og-end: " + body);
    return Results.Ok();
});

app.MapGet("/onlinegateway/og-end", (ConcurrentQueue<string> answers) =>
    Results.Content("[" + string.Join(",", answers) + "]", "application/json"));

app.MapPost("/servizionline/send", async (HttpRequest request, IHubContext<EstroSignalRHub> hub) =>
{
    string json = await new StreamReader(request.Body).ReadToEndAsync();
    if (EstroSignalRHub.Connected.IsEmpty)
    {
        return Results.Text("No gateway connected", statusCode: 503);
    }
    await hub.Clients.All.SendAsync("SendMessage", StringHelper.Zip(json));
    Console.WriteLine($"SendMessage to {EstroSignalRHub.Connected.Count} gateway(s): {json}");
    return Results.Ok();
});

Console.WriteLine("ServiziOnline stand-in on " + string.Join(", ", builder.Configuration["urls"] ?? "http://127.0.0.1:51288"));
app.Run();
