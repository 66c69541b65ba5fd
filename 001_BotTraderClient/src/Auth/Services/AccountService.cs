using System.Net;
using System.Net.Http.Json;
using BotTrader.Client.Services;
using BotTrader.Shared.Models;
using Microsoft.AspNetCore.Components;

namespace BotTrader.Client.Auth.Services;

public class AccountService : IAccountService
{
    private readonly HttpClient _http;
    private readonly ITokenManagerService _tokenManagerService;
    private readonly ICookieService _cookieService;
    private readonly TokenAuthenticationStateProvider _authenticationStateProvider;
    private readonly NavigationManager _navigationManager;

    public AccountService(HttpClient http, ITokenManagerService tokenManagerService, ICookieService cookieService,
        TokenAuthenticationStateProvider authenticationStateProvider, NavigationManager navigationManager)
    {
        _http = http;
        _tokenManagerService = tokenManagerService;
        _cookieService = cookieService;
        _authenticationStateProvider = authenticationStateProvider;
        _navigationManager = navigationManager;
    }

    public async Task<bool> LoginAsync(LoginModel model)
    {
        var response = await _http.PostAsJsonAsync("api/account/login", model);
        if (!response.IsSuccessStatusCode)
        {
            return false;
        }

        var tokenModel = await response.Content.ReadFromJsonAsync<TokenModel>();
        await SetTokenCookie(tokenModel!.Token, 30);
        return true;
    }

    public Task<bool> LoginWith2FaAsync(Enable2FaRequest request)
    {
        return _http.ReadWithTokenAsync<bool>(_tokenManagerService, HttpMethod.Post, "api/account/login2fa", request);
    }

    public async Task<bool> LogoutAsync()
    {
        await _http.SendWithTokenAsync(_tokenManagerService, HttpMethod.Post, "api/account/logout");
        await SetTokenCookie("", -1);
        return true;
    }

    public async Task CheckLogin()
    {
        try
        {
            await _http.SendWithTokenAsync(_tokenManagerService, HttpMethod.Get, "api/account/check");
        }
        catch (HttpRequestException e) when (e.StatusCode == HttpStatusCode.Unauthorized)
        {
            await LogoutAsync();
            // A reload, so the page that asked does not go on with the old token.
            _navigationManager.NavigateTo("/login", true);
        }
    }

    public Task<bool> CheckIsNeedTwoFa()
    {
        return _http.ReadWithTokenAsync<bool>(_tokenManagerService, HttpMethod.Get, "api/account/needTwoFa");
    }

    public Task<bool> CheckIsTwoFaEnabled()
    {
        return _http.ReadWithTokenAsync<bool>(_tokenManagerService, HttpMethod.Get, "api/account/twoFaEnabled");
    }

    public Task<Enable2FaResponse> GetEnable2Fa()
    {
        return _http.ReadWithTokenAsync<Enable2FaResponse>(_tokenManagerService, HttpMethod.Get, "api/account/enable2fa");
    }

    public Task<bool> SetEnable2Fa(Enable2FaRequest request)
    {
        return _http.ReadWithTokenAsync<bool>(_tokenManagerService, HttpMethod.Post, "api/account/enable2fa", request);
    }

    /// <summary>
    /// Sets the token cookie on the last two host labels, as Login and Register compute them, and
    /// tells Blazor the user changed.
    /// </summary>
    private async Task SetTokenCookie(string token, int expireDays)
    {
        var host = _navigationManager.ToAbsoluteUri(_navigationManager.Uri).Host;
        var parts = host.Split('.');
        var domain = parts.Length >= 2 ? string.Join(".", parts[^2..]) : host;
        await _cookieService.SetCookie(TokenManagerService.TokenCookieName, token, expireDays, domain);
        _authenticationStateProvider.NotifyTokenChanged();
    }
}
