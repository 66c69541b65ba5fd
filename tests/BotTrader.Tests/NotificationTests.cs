using Blazored.Toast;
using Bunit;
using BotTrader.Client.Pages;
using BotTrader.Client.Services;
using BotTrader.Shared.BotModels;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace BotTrader.Tests;

public class NotificationTests() : ClientTestContext(overLoopback: true)
{
    [Fact]
    public async Task A_bot_change_shows_a_toast_until_the_service_stops()
    {
        await SignInAsync();
        Store.Users[0].Bots.Add(new BotWorkItemRequest { Id = Guid.NewGuid(), TradeAccountId = 5001, CandleInfo = { Symbol = "EURUSD" } });
        var toasts = Render<BlazoredToasts>();
        var notificationService = Services.GetRequiredService<INotificationService>();
        await notificationService.StartAsync();
        var page = Render<ActiveBots>();

        await page.WaitForElement("tbody a:nth-child(1)").ClickAsync(new MouseEventArgs());
        toasts.WaitForAssertion(() => Assert.Contains("Bot EURUSD M1 stopped.", toasts.Markup));

        await notificationService.StopAsync();
        await page.Find("tbody a:nth-child(1)").ClickAsync(new MouseEventArgs());
        await Task.Delay(500);
        Assert.DoesNotContain("started.", toasts.Markup);
    }
}
