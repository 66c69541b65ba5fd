using Microsoft.JSInterop;

namespace BotTrader.Client.Auth.Services;

/// <summary>
/// The token is the "co-auth" cookie that sign-in and registration set.
/// </summary>
public class TokenManagerService : ITokenManagerService
{
    public const string TokenCookieName = "co-auth";

    private readonly IJSRuntime _js;

    public TokenManagerService(IJSRuntime js)
    {
        _js = js;
    }

    public async Task<string> GetTokenAsync()
    {
        return await _js.InvokeAsync<string>("getCookie", TokenCookieName);
    }
}
