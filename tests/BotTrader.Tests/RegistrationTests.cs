using System.Net;
using System.Net.Http.Json;
using Bunit;
using BotTrader.Client.Pages;
using BotTrader.Client.Services.Api;
using BotTrader.Shared.Models;
using BotTraderServer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;
using Refit;

namespace BotTrader.Tests;

public class RegistrationTests : ClientTestContext
{
    private const string NewEmail = "new.client@example.com";

    private async Task<IRenderedComponent<Register>> RegisterAsync(bool isFormFilled, string email)
    {
        JSInterop.Setup<bool>("DataIsFilled").SetResult(isFormFilled);
        var page = Render<Register>();
        await page.WaitForElement(".category__item").ClickAsync(new MouseEventArgs());
        foreach (var (id, value) in new[] { ("email", email), ("password", "secret-1"), ("firstname", "Ann"), ("field1", "5 years") })
        {
            await page.Find("#" + id).ChangeAsync(new ChangeEventArgs { Value = value });
        }
        await page.Find(".paneltab__next").ClickAsync(new MouseEventArgs());
        return page;
    }

    [Fact]
    public async Task Register_creates_a_user_who_can_sign_in()
    {
        Assert.StartsWith("Refit.Implementation.Generated+", Services.GetRequiredService<ICmsServerProxyApi>().GetType().FullName);

        var page = await RegisterAsync(true, NewEmail);

        Assert.Contains("Registration is complete!", page.Markup);
        Assert.Contains("<span class=\"paneltab__label\">Trading experience</span>", page.Markup);
        Assert.NotEmpty(Token);
        var login = await Factory.CreateClient().PostAsJsonAsync("api/account/login", new LoginModel { Email = NewEmail, Password = "secret-1" });
        Assert.Equal(HttpStatusCode.OK, login.StatusCode);
    }

    [Fact]
    public async Task Register_with_a_used_email_shows_the_servers_message()
    {
        var page = await RegisterAsync(true, StubStore.SeedEmail);

        Assert.Contains("Error while registration!", page.Markup);
        Assert.Contains("A user with this email already exists.", page.Markup);
    }

    [Fact]
    public async Task Register_with_an_empty_field_sends_nothing()
    {
        var users = Store.Users.Count;

        await RegisterAsync(false, NewEmail);

        Assert.Equal(users, Store.Users.Count);
        Assert.Empty(Token);
    }

    [Fact]
    public async Task Register2_validates_then_creates_the_user_and_goes_home()
    {
        var page = Render<Register2>();
        await page.WaitForElement("button").ClickAsync(new MouseEventArgs());
        await page.Find("form").SubmitAsync();
        Assert.Contains("The Email field is required.", page.Find(".validation-errors").TextContent);

        await page.Find("#email").ChangeAsync(new ChangeEventArgs { Value = StubStore.SeedEmail });
        await page.Find("#Password").ChangeAsync(new ChangeEventArgs { Value = "secret-1" });
        await page.Find("form").SubmitAsync();
        Assert.NotEmpty(page.FindAll("h2[style='color:red']"));

        await page.Find("#email").ChangeAsync(new ChangeEventArgs { Value = NewEmail });
        await page.Find("form").SubmitAsync();
        Assert.Equal("http://localhost/", Navigation.Uri);
        Assert.Contains(Store.Users, x => x.Email == NewEmail);
    }

    [Fact]
    public async Task SetReferralPassword_keeps_the_password_out_of_the_url()
    {
        var api = Services.GetRequiredService<ICmsServerProxyApi>();

        // The stub serves no referral routes, so the sent request comes back with the 404.
        var error = await Assert.ThrowsAsync<ApiException>(() => api.SetReferralPassword(Guid.NewGuid(), "secret-1"));

        Assert.DoesNotContain("secret-1", error.Uri!.ToString());
        Assert.Equal("text/plain", error.RequestMessage.Content!.Headers.ContentType!.MediaType);
    }
}
