// Stands in for the trading service's notification server: a SignalR hub that knows the user by
// the token and sends NotificationMessages to that user's connections.
using Microsoft.AspNetCore.SignalR;

namespace BotTraderServer;

public class NotificationHub : Hub
{
    private readonly StubStore _store;

    public NotificationHub(StubStore store)
    {
        _store = store;
    }

    public override async Task OnConnectedAsync()
    {
        var session = _store.FindSession(Program.GetToken(Context.GetHttpContext()!));
        if (session == null)
        {
            Context.Abort();
            return;
        }

        await Groups.AddToGroupAsync(Context.ConnectionId, session.User.Email);
        await base.OnConnectedAsync();
    }
}
