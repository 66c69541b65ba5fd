/*
 * Declares asynchronous start and stop calls for the client's notification handling.
 */
namespace BotTrader.Client.Services;

public interface INotificationService
{
    Task StartAsync();
    Task StopAsync();
}
