using System.Security.Claims;
using BotTrader.Client.Auth.Services;
using Microsoft.AspNetCore.Components.Authorization;

namespace BotTrader.Client.Auth;

/// <summary>
/// The user is signed in while the token cookie holds a token.
/// </summary>
public class TokenAuthenticationStateProvider : AuthenticationStateProvider
{
    private readonly ITokenManagerService _tokenManagerService;

    public TokenAuthenticationStateProvider(ITokenManagerService tokenManagerService)
    {
        _tokenManagerService = tokenManagerService;
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        var token = await _tokenManagerService.GetTokenAsync();
        var identity = string.IsNullOrEmpty(token)
            ? new ClaimsIdentity()
            : new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "user") }, "token");
        return new AuthenticationState(new ClaimsPrincipal(identity));
    }

    /// <summary>
    /// Called after the token cookie was set or expired.
    /// </summary>
    public void NotifyTokenChanged()
    {
        NotifyAuthenticationStateChanged(GetAuthenticationStateAsync());
    }
}
