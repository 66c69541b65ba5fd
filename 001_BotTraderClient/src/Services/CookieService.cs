using Microsoft.JSInterop;

namespace BotTrader.Client.Services;

public class CookieService : ICookieService
{
    private readonly IJSRuntime _js;

    public CookieService(IJSRuntime js)
    {
        _js = js;
    }

    public async Task SetCookie(string key, string value, int? expireDays, string domain)
    {
        await _js.InvokeVoidAsync("setCookie", key, value, expireDays, domain);
    }
}
