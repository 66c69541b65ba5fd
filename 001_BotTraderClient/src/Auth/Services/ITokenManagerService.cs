/*
 * Supplies the client's token asynchronously through one method.
 */
namespace BotTrader.Client.Auth.Services;

public interface ITokenManagerService
{
    Task<string> GetTokenAsync();
}
