using System.Net.Http.Json;
using Bunit;
using BotTrader.Shared.Models;
using BotTraderServer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.JSInterop.Infrastructure;

namespace BotTrader.Tests;

/// <summary>
/// Renders the client's pages with its own services, registered as Program does, against the stub
/// server; bUnit answers the JS calls, and getCookie/setCookie keep the token cookie as the browser
/// would.
/// </summary>
public abstract class ClientTestContext : BunitContext
{
    protected readonly WebApplicationFactory<BotTraderServer.Program> Factory = new();
    private readonly TokenCookie _tokenCookie = new();

    protected ClientTestContext(bool overLoopback = false)
    {
        if (overLoopback)
        {
            // SignalR's client needs a real connection.
            Factory.UseKestrel(0);
            Factory.StartServer();
        }

        // Pages make several calls to the stub before they render; a second is tight on two cores.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        JSInterop.Mode = JSRuntimeMode.Loose;
        JSInterop.AddInvocationHandler(new GetCookieHandler(_tokenCookie));
        JSInterop.AddInvocationHandler(new SetCookieHandler(_tokenCookie));
        // bUnit's placeholder would keep AddAuthorizationCore from registering the real service.
        Services.RemoveAll<IAuthorizationService>();
        global::Program.AddClientServices(Services, Factory.CreateClient(), Factory.CreateClient());
    }

    protected StubStore Store => Factory.Services.GetRequiredService<StubStore>();

    protected string Token => _tokenCookie.Value;

    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    /// <summary>
    /// Signs in through the stub's login route, leaving the token in the cookie.
    /// </summary>
    protected async Task SignInAsync(string email = StubStore.SeedEmail, string password = StubStore.SeedPassword)
    {
        var response = await Factory.CreateClient().PostAsJsonAsync("api/account/login", new LoginModel { Email = email, Password = password });
        _tokenCookie.Value = (await response.Content.ReadFromJsonAsync<TokenModel>())!.Token;
    }

    /// <summary>
    /// Signs in on the Login page, as a user would.
    /// </summary>
    protected async Task<IRenderedComponent<BotTrader.Client.Pages.Login>> LogInOnPageAsync(string email = StubStore.SeedEmail, string password = StubStore.SeedPassword)
    {
        var login = Render<BotTrader.Client.Pages.Login>();
        await login.Find("#email").ChangeAsync(new ChangeEventArgs { Value = email });
        await login.Find("#Password").ChangeAsync(new ChangeEventArgs { Value = password });
        await login.Find("button").ClickAsync(new MouseEventArgs());
        return login;
    }

    /// <summary>
    /// Waits for a page's navigation, which may come after its last render when the page awaits
    /// off the renderer's thread.
    /// </summary>
    protected async Task WaitForNavigationAsync(string uri)
    {
        for (var i = 0; i < 100 && Navigation.Uri != uri; i++)
        {
            await Task.Delay(50);
        }
        Assert.Equal(uri, Navigation.Uri);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        Factory.Dispose();
    }

    private sealed class TokenCookie
    {
        public string Value = "";
    }

    private sealed class GetCookieHandler(TokenCookie cookie)
        : JSRuntimeInvocationHandlerBase<string>(x => x.Identifier == "getCookie", false)
    {
        protected override Task<string> HandleAsync(JSRuntimeInvocation invocation) => Task.FromResult(cookie.Value);
    }

    /// <summary>
    /// setCookie(key, value, expireDays, domain): a negative expireDays removes the cookie.
    /// </summary>
    private sealed class SetCookieHandler(TokenCookie cookie)
        : JSRuntimeInvocationHandlerBase<IJSVoidResult>(x => x.Identifier == "setCookie", false)
    {
        protected override Task<IJSVoidResult> HandleAsync(JSRuntimeInvocation invocation)
        {
            cookie.Value = (int?)invocation.Arguments[2] < 0 ? "" : (string)invocation.Arguments[1]!;
            return Task.FromResult<IJSVoidResult>(null!);
        }
    }
}
