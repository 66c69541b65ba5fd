using System.Text;
using Bunit;
using BotTrader.Client.Pages;
using BotTrader.Shared.Models.Payment;
using BotTraderServer;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BotTrader.Tests;

public class AnalysisDepositTests : ClientTestContext
{
    private async Task<IRenderedComponent<Analysis>> RenderAnalysisAsync(string positionLot)
    {
        await SignInAsync();
        var page = Render<Analysis>();
        var dates = page.WaitForElements("input[type=datetime-local]");
        await dates[0].ChangeAsync(new ChangeEventArgs { Value = "2026-01-01T00:00:00" });
        await page.FindAll("input[type=datetime-local]")[1].ChangeAsync(new ChangeEventArgs { Value = "2026-01-05T00:00:00" });
        // Balance, Lot Multiplicator, Position Lot, Take Profit, Step, Max Trades.
        var values = new[] { "1000", "2", positionLot, "20", "1", "4" };
        for (var i = 0; i < values.Length; i++)
        {
            await page.FindAll("input[type=number]")[i].ChangeAsync(new ChangeEventArgs { Value = values[i] });
        }
        await page.Find("form").SubmitAsync();
        return page;
    }

    [Fact]
    public async Task Simulation_result_follows_the_input()
    {
        var page = await RenderAnalysisAsync("0.1");

        var general = page.Find(".addanalysys__general").TextContent;
        Assert.Contains("Start balance:\n                    1000", general);
        // Four positions of 0.1 lot at 20 points: 8 more.
        Assert.Contains("End balance:\n                    1008", general);
        Assert.Contains("Total orders:\n                    4", general);
        Assert.Equal(2, page.FindAll(".addanalysys__group").Count);
        Assert.Equal(4, page.FindAll(".addanalysys__pcversion tbody tr").Count);
    }

    [Fact]
    public async Task Export_downloads_a_csv_line_per_position()
    {
        var download = JSInterop.SetupVoid("downloadFileFromStream", _ => true);
        var page = await RenderAnalysisAsync("0.1");

        var export = page.Find(".addanalysys__exportdata").ClickAsync(new MouseEventArgs());
        var invocation = download.Invocations.Single();
        var csv = await new StreamReader(((DotNetStreamReference)invocation.Arguments[1]!).Stream, Encoding.UTF8).ReadToEndAsync();
        download.SetVoidResult();
        await export;

        Assert.Equal("Analysis EURUSD_M1.csv", invocation.Arguments[0]);
        var lines = csv.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(5, lines.Length);
        Assert.StartsWith("1;", lines[1]);
        // Group by group: the two buys, then the two sells.
        Assert.Contains(";Buy;", lines[2]);
        Assert.Contains(";Sell;", lines[3]);
    }

    [Fact]
    public async Task Analysis_refuses_a_position_lot_out_of_range()
    {
        var page = await RenderAnalysisAsync("0");

        Assert.Contains("The field PositionLot must be between 0.01 and 100.", page.Find(".validation-errors").TextContent);
        Assert.Empty(page.FindAll(".addanalysys__general"));
    }

    private async Task<IRenderedComponent<Deposit>> RenderDepositAsync()
    {
        await SignInAsync();
        var page = Render<Deposit>();
        page.WaitForElement(".payment__pslist");
        return page;
    }

    [Fact]
    public async Task Deposit_goes_to_the_payment_page_and_shows_in_the_history_as_pending()
    {
        var page = await RenderDepositAsync();
        Assert.Equal(2, page.FindAll(".payment__pslist__button").Count);

        await page.Find(".payment__pslist__button").ClickAsync(new MouseEventArgs());
        Assert.Equal("Selected", page.Find(".payment__pslist__button_active").TextContent);
        await page.Find(".payment__pslist__form input[type=text]").ChangeAsync(new ChangeEventArgs { Value = "150" });
        await page.Find(".payment__pslist__form button").ClickAsync(new MouseEventArgs());
        await WaitForNavigationAsync("http://localhost/PaymentCancel");

        var again = Render<Deposit>();
        again.WaitForAssertion(() => Assert.Single(again.FindAll(".payment__history__table tbody tr")));
        var cells = again.FindAll(".payment__history__table tbody td").Select(x => x.TextContent.Trim()).ToList();
        Assert.Equal(new[] { "USD", "150", "Bank card", "Pending" }, cells.Skip(1));
    }

    [Fact]
    public async Task Deposit_with_no_method_selected_records_nothing()
    {
        var page = await RenderDepositAsync();

        await page.Find(".payment__pslist__form button").ClickAsync(new MouseEventArgs());

        await WaitForNavigationAsync("http://localhost/PaymentCancel");
        Assert.Empty(Store.TradeAccounts[5001].PaymentHistory);
    }

    [Fact]
    public async Task Payment_return_pages_show_their_messages_after_the_second_factor()
    {
        await SignInAsync();
        Assert.Contains("Оплата была выполнена успешно", Render<PaymentSuccess>().Markup);
        Assert.Contains("Оплата была отменена!", Render<PaymentCancel>().Markup);

        Store.Users[0].TwoFaSecret = "JBSWY3DPEHPK3PXP";
        await SignInAsync();
        Render<PaymentSuccess>();
        await WaitForNavigationAsync("http://localhost/loginWith2Fa");
    }
}
