using Bunit;
using BotTrader.Client.Pages;
using BotTrader.Client.Services;
using BotTrader.Shared.BotModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.DependencyInjection;

namespace BotTrader.Tests;

public class TradingTests : ClientTestContext
{
    private const long FirstAccountId = 5001;
    private const long SecondAccountId = 5002;

    private List<BotWorkItemRequest> Bots => Store.Users[0].Bots;

    private BotWorkItemRequest AddStoredBot(long tradeAccountId = FirstAccountId)
    {
        var bot = new BotWorkItemRequest
        {
            Id = Guid.NewGuid(),
            TradeAccountId = tradeAccountId,
            CandleInfo = { Symbol = "USDJPY", Interval = TimeInterval.M15 },
            BotSettings = { PositionLot = 0.5, TakeProfit = 10 },
        };
        Bots.Add(bot);
        return bot;
    }

    private static Task ClickLinkAsync(IRenderedComponent<ActiveBots> page, string text)
    {
        return page.FindAll("a").First(x => x.TextContent.Trim() == text).ClickAsync(new MouseEventArgs());
    }

    [Fact]
    public async Task Dashboard_shows_the_first_account_figures()
    {
        await SignInAsync();
        var page = Render<BotTrader.Client.Pages.Index>();

        page.WaitForAssertion(() => Assert.Contains("10250.5", page.Find(".mainbar__card").TextContent));
        var figures = page.FindAll(".mainbar__item").ToDictionary(
            x => x.QuerySelector(".mainbar__infoName")!.TextContent, x => x.QuerySelector(".mainbar__infoValue")!.TextContent);
        Assert.Equal(new Dictionary<string, string>
        {
            ["Credit"] = "500", ["Equity"] = "10250.5", ["Gross balance"] = "10500", ["Margin"] = "1200",
            ["Balance"] = "10000", ["Free margin"] = "9050.5", ["Margin level"] = "854.21%", ["Profit"] = "250.5",
        }, figures);
    }

    [Fact]
    public async Task Dashboard_left_while_the_accounts_load_never_polls()
    {
        await SignInAsync();
        var page = Render<BotTrader.Client.Pages.Index>();
        Assert.Contains("Loading...", page.Markup);
        var dashboard = page.Instance;

        await DisposeComponentsAsync();
        await Task.Delay(2000);

        Assert.Null(dashboard.AccountInfo);
    }

    [Fact]
    public async Task Dashboard_hands_a_failed_poll_to_the_renderer()
    {
        await SignInAsync();
        var page = Render<BotTrader.Client.Pages.Index>();
        page.WaitForAssertion(() => Assert.NotNull(page.Instance.AccountInfo));

        Store.Sessions.Clear();

        Assert.IsType<HttpRequestException>(await Renderer.UnhandledException.WaitAsync(TimeSpan.FromSeconds(5)));
    }

    [Fact]
    public async Task Account_positions_are_sent_as_the_accounts_ids()
    {
        await SignInAsync();
        var apiService = Services.GetRequiredService<IApiService>();

        Assert.Equal(2459.75, (await apiService.GetAccountInfo(1)).Equity);
    }

    [Fact]
    public async Task AddBot_stores_the_bot_on_the_chosen_account_and_ActiveBots_lists_it()
    {
        await SignInAsync();
        var page = Render<AddBot>();
        var selects = page.WaitForElements("select");
        await selects[0].ChangeAsync(new ChangeEventArgs { Value = "1" });
        await page.FindAll("select")[1].ChangeAsync(new ChangeEventArgs { Value = "H1" });
        await page.FindAll("select")[2].ChangeAsync(new ChangeEventArgs { Value = "GBPUSD" });
        await page.Find("input[min='0.01']").ChangeAsync(new ChangeEventArgs { Value = "0.2" });
        await page.Find("form").SubmitAsync();

        Assert.Equal("http://localhost/ActiveBots", Navigation.Uri);
        var bot = Assert.Single(Bots);
        Assert.Equal(SecondAccountId, bot.TradeAccountId);
        var list = Render<ActiveBots>();
        list.WaitForAssertion(() => Assert.Contains("<td>GBPUSD</td>", list.Markup));
        Assert.Contains("<td>H1</td>", list.Markup);
    }

    [Fact]
    public async Task AddBot_refuses_a_position_lot_out_of_range_and_clear_form_resets()
    {
        await SignInAsync();
        var page = Render<AddBot>();
        page.WaitForElements("select");
        await page.FindAll("select")[2].ChangeAsync(new ChangeEventArgs { Value = "GBPUSD" });
        await page.Find("form").SubmitAsync();

        Assert.Contains("The field PositionLot must be between 0.01 and 100.", page.Find(".validation-errors").TextContent);
        Assert.Empty(Bots);
        Assert.Equal("http://localhost/", Navigation.Uri);

        await page.Find("input[type=reset]").ClickAsync(new MouseEventArgs());
        Assert.Equal("EURUSD", page.FindAll("select")[2].GetAttribute("value"));
    }

    [Fact]
    public async Task Stop_and_start_turn_the_bots_action()
    {
        await SignInAsync();
        var bot = AddStoredBot();
        var page = Render<ActiveBots>();
        page.WaitForElement("tbody tr");

        await ClickLinkAsync(page, "Stop");
        Assert.True(bot.IsStop);
        Assert.Contains("Start", page.Find("tbody tr").TextContent);

        await ClickLinkAsync(page, "Start");
        Assert.False(bot.IsStop);
        Assert.Contains("Stop", page.Find("tbody tr").TextContent);
    }

    [Fact]
    public async Task Close_all_moves_the_accounts_profit_into_its_balance()
    {
        await SignInAsync();
        AddStoredBot();
        var page = Render<ActiveBots>();
        page.WaitForElement("tbody tr");

        await ClickLinkAsync(page, "Close All");

        var info = await Services.GetRequiredService<IApiService>().GetAccountInfo(0);
        Assert.Equal(10250.5, info.Balance);
        Assert.Equal(0, info.Profit);
    }

    [Fact]
    public async Task Edit_changes_the_bots_settings_on_the_same_account()
    {
        await SignInAsync();
        var bot = AddStoredBot(SecondAccountId);
        var list = Render<ActiveBots>();
        list.WaitForElement("tbody tr");
        await ClickLinkAsync(list, "Edit");
        Assert.Equal("http://localhost/EditBot", Navigation.Uri);

        var page = Render<EditBot>();
        page.WaitForElement("form");
        Assert.Contains("Trade account: 5002", page.Find(".statistics").TextContent.Replace("\n", ""));
        Assert.Contains("USDJPY", page.Find(".statistics").TextContent);
        await page.FindAll("input[type=number]")[3].ChangeAsync(new ChangeEventArgs { Value = "42" });
        await page.Find("form").SubmitAsync();

        Assert.Equal("http://localhost/ActiveBots", Navigation.Uri);
        Assert.Equal(42, bot.BotSettings.TakeProfit);
        Assert.Equal(SecondAccountId, bot.TradeAccountId);
    }

    [Fact]
    public async Task EditBot_without_a_chosen_bot_goes_back_to_the_list()
    {
        await SignInAsync();
        Render<EditBot>();

        await WaitForNavigationAsync("http://localhost/ActiveBots");
    }

    [Fact]
    public async Task Delete_removes_the_bot()
    {
        await SignInAsync();
        AddStoredBot();
        var page = Render<ActiveBots>();
        page.WaitForElement("tbody tr");

        await ClickLinkAsync(page, "Delete");

        Assert.Empty(Bots);
        Assert.Empty(page.FindAll("tbody tr"));
    }
}
