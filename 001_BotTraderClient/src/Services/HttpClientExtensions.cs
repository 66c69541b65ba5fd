using System.Net.Http.Headers;
using System.Net.Http.Json;
using BotTrader.Client.Auth.Services;

namespace BotTrader.Client.Services;

/// <summary>
/// Calls to the API that carry the signed-in user's token as their bearer.
/// </summary>
public static class HttpClientExtensions
{
    public static async Task SendWithTokenAsync(this HttpClient http,
        ITokenManagerService tokenManagerService, HttpMethod method, string uri, object? body = null)
    {
        using var response = await SendRequestAsync(http, tokenManagerService, method, uri, body);
    }

    public static async Task<T> ReadWithTokenAsync<T>(this HttpClient http,
        ITokenManagerService tokenManagerService, HttpMethod method, string uri, object? body = null)
    {
        using var response = await SendRequestAsync(http, tokenManagerService, method, uri, body);
        return (await response.Content.ReadFromJsonAsync<T>())!;
    }

    /// <summary>
    /// The caller disposes the response, so the browser's fetch does not stay open.
    /// </summary>
    private static async Task<HttpResponseMessage> SendRequestAsync(HttpClient http,
        ITokenManagerService tokenManagerService, HttpMethod method, string uri, object? body)
    {
        using var request = new HttpRequestMessage(method, uri);
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await tokenManagerService.GetTokenAsync());
        if (body != null)
        {
            request.Content = JsonContent.Create(body);
        }

        var response = await http.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return response;
    }
}
