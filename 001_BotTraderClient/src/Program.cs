using Blazored.Toast;
using BotTrader.Client;
using BotTrader.Client.Auth;
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Services;
using BotTrader.Client.Services.Api;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Refit;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");
builder.RootComponents.Add<HeadOutlet>("head::after");

Program.AddClientServices(builder.Services,
    new HttpClient { BaseAddress = new Uri(builder.Configuration["ApiUrl"]!) },
    new HttpClient { BaseAddress = new Uri(builder.Configuration["CmsUrl"]!) });

await builder.Build().RunAsync();

public partial class Program
{
    /// <summary>
    /// Registers the client's services: apiClient is the HttpClient on ApiUrl, cmsClient the one on
    /// CmsUrl that ICmsServerProxyApi sends through.
    /// </summary>
    public static void AddClientServices(IServiceCollection services, HttpClient apiClient, HttpClient cmsClient)
    {
        services.AddSingleton(apiClient);
        services.AddSingleton(CreateCmsServerProxyApi(cmsClient));
        services.AddBlazoredToast();
        services.AddAuthorizationCore();
        services.AddCascadingAuthenticationState();
        services.AddScoped<TokenAuthenticationStateProvider>();
        services.AddScoped<AuthenticationStateProvider>(sp => sp.GetRequiredService<TokenAuthenticationStateProvider>());
        services.AddScoped<ITokenManagerService, TokenManagerService>();
        services.AddScoped<ICookieService, CookieService>();
        services.AddScoped<IAccountService, AccountService>();
        services.AddScoped<IApiService, ApiService>();
        services.AddSingleton<IBotManagerService, BotManagerService>();
        services.AddScoped<INotificationService, NotificationService>();
    }

    /// <summary>
    /// Creates the checked-in Refit implementation in Refit/Implementation/Refit.g.cs; Refit 16
    /// looks for its generated class under another name, so it is made here with the reflection
    /// request builder, as older Refit did.
    /// </summary>
    private static ICmsServerProxyApi CreateCmsServerProxyApi(HttpClient cmsClient)
    {
        var type = Type.GetType("Refit.Implementation.Generated+BotTraderClientServicesApiICmsServerProxyApi")!;
        return (ICmsServerProxyApi)Activator.CreateInstance(type, cmsClient, RequestBuilder.ForType<ICmsServerProxyApi>())!;
    }
}
