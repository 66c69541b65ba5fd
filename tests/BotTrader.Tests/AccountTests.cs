using Bunit;
using BotTrader.Client;
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Pages;
using BotTrader.Client.Shared;
using BotTraderServer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using OtpNet;

namespace BotTrader.Tests;

public class AccountTests : ClientTestContext
{
    [Fact]
    public async Task Sign_in_goes_home_with_the_token_cookie()
    {
        await LogInOnPageAsync();

        Assert.Equal("http://localhost/", Navigation.Uri);
        Assert.NotEmpty(Token);
    }

    [Fact]
    public async Task Wrong_password_shows_the_error_and_stays()
    {
        var login = await LogInOnPageAsync(password: "wrong");

        Assert.Contains("Email or trade account id is invalid", login.Markup);
        Assert.Equal("http://localhost/", Navigation.Uri);
        Assert.Empty(Token);
    }

    [Fact]
    public void A_signed_out_visitor_goes_to_login()
    {
        Render<App>();

        Assert.Equal("http://localhost/login", Navigation.Uri);
    }

    [Fact]
    public async Task CheckLogin_with_a_token_the_server_forgot_signs_out_to_login()
    {
        await SignInAsync();
        Store.Sessions.Clear();

        await Services.GetRequiredService<IAccountService>().CheckLogin();

        Assert.Equal("http://localhost/login", Navigation.Uri);
        Assert.Empty(Token);
    }

    [Fact]
    public async Task Enable_2fa_takes_only_the_current_code()
    {
        await SignInAsync();
        var page = Render<Enable2Fa>();
        var secret = page.WaitForElement("#manualSetupCode").TextContent;

        await page.Find("#code").ChangeAsync(new ChangeEventArgs { Value = "12345" });
        await page.Find("button").ClickAsync(new MouseEventArgs());
        Assert.Contains("Authentication code is invalid", page.Markup);

        await page.Find("#code").ChangeAsync(new ChangeEventArgs { Value = new Totp(Base32Encoding.ToBytes(secret)).ComputeTotp() });
        await page.Find("button").ClickAsync(new MouseEventArgs());
        Assert.Equal("http://localhost/", Navigation.Uri);
        Assert.True(await Services.GetRequiredService<IAccountService>().CheckIsTwoFaEnabled());
    }

    [Fact]
    public async Task Second_factor_sign_in_takes_only_the_current_code()
    {
        var secret = Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));
        Store.Users[0].TwoFaSecret = secret;
        await LogInOnPageAsync();
        Assert.Equal("http://localhost/loginWith2Fa", Navigation.Uri);

        var page = Render<LoginWith2Fa>();
        await page.Find("#Password").ChangeAsync(new ChangeEventArgs { Value = "12345" });
        await page.Find("button").ClickAsync(new MouseEventArgs());
        Assert.Contains("Authentication code is invalid", page.Markup);

        await page.Find("#Password").ChangeAsync(new ChangeEventArgs { Value = new Totp(Base32Encoding.ToBytes(secret)).ComputeTotp() });
        await page.Find("button").ClickAsync(new MouseEventArgs());
        Assert.Equal("http://localhost/", Navigation.Uri);
    }
}

public class SignOutTests() : ClientTestContext(overLoopback: true)
{
    [Fact]
    public async Task Sign_out_goes_to_login_and_home_then_asks_to_sign_in_again()
    {
        await SignInAsync();
        var layout = Render<MainLayout>(p => p.Add(x => x.Body, (RenderFragment)(b => b.AddContent(0, "page"))));

        await layout.WaitForElement("nav button").ClickAsync(new MouseEventArgs());
        Assert.EndsWith("/login", Navigation.Uri);
        Assert.Empty(Token);

        Navigation.NavigateTo("/");
        Render<App>();
        Assert.EndsWith("/login", Navigation.Uri);
    }
}
