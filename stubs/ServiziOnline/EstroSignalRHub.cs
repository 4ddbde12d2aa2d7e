// Stand-in for the online services' SignalR hub /estroSignalR that OnlineGateway connects to: it greets each
// gateway with OnConnected and sends it SendMessage (a SendMessageParam zipped in the StringHelper format).
using System.Collections.Concurrent;
using Microsoft.AspNetCore.SignalR;

namespace ServiziOnline
{
    public class EstroSignalRHub : Hub
    {
        /// <summary>The connected gateways: connection id, IdAttivazione.</summary>
        public static readonly ConcurrentDictionary<string, string> Connected = new ConcurrentDictionary<string, string>();

        private readonly IConfiguration mConfiguration;

        public EstroSignalRHub(IConfiguration configuration)
        {
            mConfiguration = configuration;
        }

        public override async Task OnConnectedAsync()
        {
            var query = Context.GetHttpContext().Request.Query;
            string idAttivazione = query["IdAttivazione"];
            Connected[Context.ConnectionId] = idAttivazione;
            Console.WriteLine($"gateway connected: IdAttivazione {idAttivazione}, pcName {query["pcName"]}, OnlineGatewayDate {query["OnlineGatewayDate"]}");

            await Clients.Caller.SendAsync("OnConnected", "Connesso ai ServiziOnline (IdAttivazione " + idAttivazione + ")");

            string messageFile = mConfiguration["MessageFile"];
            if (!string.IsNullOrEmpty(messageFile))
            {
                string json = File.ReadAllText(messageFile).Trim();
                await Clients.Caller.SendAsync("SendMessage", StringHelper.Zip(json));
                Console.WriteLine("SendMessage from " + messageFile + ": " + json);
            }
            await base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            Connected.TryRemove(Context.ConnectionId, out _);
            Console.WriteLine("gateway disconnected" + (exception != null ? ": " + exception.Message : ""));
            return base.OnDisconnectedAsync(exception);
        }
    }
}
