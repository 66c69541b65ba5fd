using Blazored.Toast.Services;
using BotTrader.Client.Auth.Services;
using BotTrader.Shared.Models;
using Microsoft.AspNetCore.SignalR.Client;

namespace BotTrader.Client.Services;

/// <summary>
/// Shows the server's notifications as toasts, over a SignalR connection to ApiUrl.
/// </summary>
public class NotificationService : INotificationService
{
    private readonly HttpClient _http;
    private readonly ITokenManagerService _tokenManagerService;
    private readonly IToastService _toastService;
    private HubConnection? _hubConnection;

    public NotificationService(HttpClient http, ITokenManagerService tokenManagerService, IToastService toastService)
    {
        _http = http;
        _tokenManagerService = tokenManagerService;
        _toastService = toastService;
    }

    public async Task StartAsync()
    {
        if (_hubConnection != null)
        {
            return;
        }

        _hubConnection = new HubConnectionBuilder()
            .WithUrl(new Uri(_http.BaseAddress!, "hubs/notifications"),
                options => options.AccessTokenProvider = async () => await _tokenManagerService.GetTokenAsync())
            .Build();
        _hubConnection.On<NotificationMessage>("ReceiveNotification", ShowNotification);
        await _hubConnection.StartAsync();
    }

    public async Task StopAsync()
    {
        if (_hubConnection == null)
        {
            return;
        }

        var hubConnection = _hubConnection;
        _hubConnection = null;
        await hubConnection.DisposeAsync();
    }

    private void ShowNotification(NotificationMessage notification)
    {
        switch (notification.MessageType)
        {
            case MessageType.Success:
                _toastService.ShowSuccess(notification.Message);
                break;
            case MessageType.Warning:
                _toastService.ShowWarning(notification.Message);
                break;
            case MessageType.Error:
                _toastService.ShowError(notification.Message);
                break;
            default:
                _toastService.ShowInfo(notification.Message);
                break;
        }
    }
}
