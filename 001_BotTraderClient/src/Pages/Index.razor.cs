/*
 * Renders the signed-in home page and keeps its account figures current by polling.
 * OnInitializedAsync checks login and the second-factor state first, and leaves for the code page
 * if a code is still owed. Otherwise it loads the account list and starts GetAccountInfo on a
 * background task. That loop fetches AccountInfo for the selected AccountId about once a second
 * and asks for a redraw, so BuildRenderTree reads the shared tradeAccounts, AccountId and
 * AccountInfo fields on every pass. Dispose cancels the shared token source, which ends the loop.
 */
using Blazored.Toast;
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Services;
using BotTrader.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.JSInterop;
using System.Linq.Expressions;

namespace BotTrader.Client.Pages
{
    [Authorize]
    [Route("/")]
    public class Index : ComponentBase, IDisposable
    {
        #region Inject

        /// <summary>
        /// Created with the page, so a Dispose while the accounts still load cancels the poll
        /// before it starts.
        /// </summary>
        private readonly CancellationTokenSource _cts = new();

        /// <summary>
        /// Null until OnInitializedAsync loads it. While it is null the page shows the loading text
        /// instead of the selector, and that is all it shows if the page leaves for the code step.
        /// </summary>
        private List<long> tradeAccounts;

        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IAccountService _accountService { get; set; }

        [Inject]
        private IApiService ApiService { get; set; }

        #endregion

        /// <summary>
        /// Static heading with an inline icon, passed to AddMarkupContent as raw HTML, so it is
        /// inserted unescaped.
        /// </summary>
        private const string TradingAccountHeading =
            "<span class=\"tradinginfo__heading\"><span class=\" flex-c\"><svg width=\"17\" height=\"20\" viewBox=\"0 0 17 20\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M14.0006 9.9107C14.2729 9.94531 14.4817 10.1245 14.6936 10.3492C16.1469 11.8868 16.986 13.9537 17 16.0837C17.0092 17.5183 15.5227 18.5637 13.9952 19.1229C11.5272 20.026 8.80009 20.1637 6.15497 19.8429C4.41399 19.6322 2.63665 19.2691 1.19498 18.1829C0.539118 17.6891 -0.00537396 16.9637 4.00292e-05 16.0845C0.0139617 13.9145 0.878653 11.8207 2.37833 10.273C2.75963 9.87916 3.47659 9.82993 3.73492 10.3768C3.89192 10.7092 3.74961 11.0707 3.46112 11.3707C2.27778 12.6153 1.5786 14.3084 1.54689 16.0084C1.53452 16.6468 2.19967 17.0691 2.82305 17.3768C4.431 18.1706 6.28645 18.4037 8.1187 18.4406C10.1172 18.4806 12.1637 18.2837 13.9635 17.4768C14.4747 17.2476 15.0006 16.9806 15.3193 16.5122C15.4941 16.256 15.4577 15.8914 15.4299 15.5576C15.2953 13.9376 14.5575 12.3768 13.3896 11.2207C13.3896 11.2207 13.2109 11.013 13.1746 10.8115C13.0926 10.3569 13.5017 9.88993 14.0006 9.9107ZM8.5348 0C10.5132 0.0184614 12.4383 1.19999 13.3316 2.95998C14.0749 4.42458 14.0911 6.23303 13.3749 7.71148C12.2047 10.1261 9.07079 11.443 6.42567 10.3484C4.69938 9.63378 3.40312 7.97456 3.14325 6.13073C2.9058 4.44458 3.52919 2.66152 4.76899 1.48614C5.75279 0.553073 7.08463 0.0130768 8.46519 0C8.4884 0 8.5116 0 8.5348 0ZM8.47525 1.53691C6.71106 1.55384 5.06908 2.8869 4.71485 4.60535C4.45652 5.85842 4.87881 7.23226 5.80151 8.1284C6.86807 9.16455 8.56032 9.50763 9.95945 8.9384C11.5922 8.27379 12.6293 6.38996 12.2944 4.65228C11.9657 2.94844 10.3624 1.57691 8.57502 1.53768C8.54176 1.53691 8.50851 1.53691 8.47525 1.53691Z\" fill=\"#161616\"></path></svg>\r\n                Trading Account ID:\r\n            </span></span>\r\n        ";


        /// <summary>
        /// Null until the first poll returns; until then InfoValue shows a placeholder for every
        /// figure.
        /// </summary>
        public AccountInfo AccountInfo { get; set; }

        /// <summary>
        /// Written by the selector, whose option values are list positions, so it holds an index
        /// into tradeAccounts: choosing the second option sets 1. It starts at 0, so the first poll
        /// asks for position 0 before any choice is made.
        /// </summary>
        public int AccountId { get; set; }

        /// <summary>
        /// Draws the title, then either the loading text or the selector, then the figures list,
        /// which appears even while loading. Sequence numbers are fixed per call site so the diff
        /// can match frames; the option loop repeats 13 to 15 for each option.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Sample Brokerage")));
            builder.CloseComponent();

            if (tradeAccounts == null)
            {
                builder.AddMarkupContent(3, "<p><em>Loading...</em></p>");
            }
            else
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "mainbar__tradinginfo tradinginfo");
                builder.AddMarkupContent(6, TradingAccountHeading);

                builder.OpenComponent<InputSelect<int>>(7);
                builder.AddAttribute(8, "class", "tradinginfo__select");
                builder.AddAttribute(9, "Value", AccountId);
                builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create<int>(this, value => AccountId = value));
                builder.AddAttribute(11, "ValueExpression", (Expression<Func<int>>)(() => AccountId));
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(options =>
                {
                    // Each option's value is its index and its text is the account number; for
                    // example, accounts [5001, 5002] give options 0→5001 and 1→5002.
                    for (var index = 0; index < tradeAccounts.Count; index++)
                    {
                        options.OpenElement(13, "option");
                        options.AddAttribute(14, "value", index);
                        options.AddContent(15, tradeAccounts[index]);
                        options.CloseElement();
                    }
                }));
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.OpenElement(16, "ul");
            builder.AddAttribute(17, "class", "mainbar__card list-reset flex");
            AddInfoItem(builder, 18, "<span class=\"mainbar__icon flex-c-j\">" + IconMarkup(1) + "</span>", "Credit", InfoValue(a => a.Credit));
            builder.AddMarkupContent(19, "\r\n    ");
            AddInfoItem(builder, 20, IconMarkup(2), "Equity", InfoValue(a => a.Equity));
            builder.AddMarkupContent(21, "\r\n    ");
            AddInfoItem(builder, 22, IconMarkup(3), "Gross balance", InfoValue(a => a.GrossBalance));
            builder.AddMarkupContent(23, "\r\n    ");
            AddInfoItem(builder, 24, IconMarkup(4), "Margin", InfoValue(a => a.Margin));
            builder.AddMarkupContent(25, "\r\n    ");
            AddInfoItem(builder, 26, IconMarkup(5), "Balance", InfoValue(a => a.Balance));
            builder.AddMarkupContent(27, "\r\n    ");
            AddInfoItem(builder, 28, IconMarkup(6), "Free margin", InfoValue(a => a.FreeMargin));
            builder.AddMarkupContent(29, "\r\n    ");
            // The suffix follows whatever value is shown, so before the first poll this reads
            // "--//--%".
            AddInfoItem(builder, 30, IconMarkup(7), "Margin level", InfoValue(a => a.MarginLevel), suffix: "%");
            builder.AddMarkupContent(31, "\r\n    ");
            // Before the first poll Profit is read as null, TextColor returns an empty string, and
            // the style becomes "color:;".
            AddInfoItem(builder, 32, IconMarkup(8), "Profit", InfoValue(a => a.Profit), style: "color:" + TextColor(AccountInfo?.Profit) + ";");
            builder.CloseElement();
        }

        private static string IconMarkup(int number)
        {
            return "<span class=\"mainbar__icon flex-c-j\"><img src=\"images/iconwhite" + number + ".svg\" alt></span>";
        }

        /// <summary>
        /// Defers each field read until AccountInfo exists. With null it returns the "--//--"
        /// placeholder; otherwise it returns the selector's result, which AddContent formats as
        /// text.
        /// </summary>
        private object? InfoValue(Func<AccountInfo, object?> getValue)
        {
            return AccountInfo == null ? "--//--" : getValue(AccountInfo);
        }

        /// <summary>
        /// Writes one card. OpenRegion starts a fresh sequence space, so every call reuses 0 to 10
        /// while the caller's sequence keeps the cards apart. iconMarkup and name go in as raw
        /// markup, value and suffix as escaped text, and style and suffix are emitted only when not
        /// null.
        /// </summary>
        private static void AddInfoItem(RenderTreeBuilder builder, int sequence, string iconMarkup, string name, object? value, string? style = null, string? suffix = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "mainbar__item flex-c");
            builder.AddMarkupContent(2, iconMarkup + "\r\n        ");
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "mainbar__info flex");
            builder.AddMarkupContent(5, "<span class=\"mainbar__infoName\">" + name + "</span>\r\n            ");
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "mainbar__infoValue");
            if (style != null)
            {
                builder.AddAttribute(8, "style", style);
            }
            builder.AddContent(9, value);
            if (suffix != null)
            {
                builder.AddContent(10, suffix);
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The login and code checks run before any account data is requested. Leaving for the code
        /// page returns before tradeAccounts is set or the poll starts.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await _accountService.CheckLogin();
            if (await _accountService.CheckIsNeedTwoFa())
            {
                NavigationManager.NavigateTo("/loginWith2Fa");
                return;
            }

            tradeAccounts = await ApiService.GetTradeAccounts();




            // The token is taken here, before the loop starts. Task.Run unwraps the async loop, so
            // a cancelled delay leaves the task Canceled rather than Faulted, and the continuation
            // does not run for it.
            var token = _cts.Token;
            // Fire-and-forget: an exception from the loop is handed to the renderer, which shows it.
            _ = Task.Run(() => GetAccountInfo(token)).ContinueWith(
                task => DispatchExceptionAsync(task.Exception!.InnerException!), TaskContinuationOptions.OnlyOnFaulted);

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Cancelling wakes a pending Task.Delay in the poll loop, so the loop stops within one
        /// pass.
        /// </summary>
        public void Dispose()
        {
            _cts.Cancel();
        }

        /// <summary>
        /// Each pass fetches figures for the current AccountId, redraws, then waits, so the period
        /// is one second plus the request time. A new selection takes effect on the next fetch.
        /// </summary>
        private async Task GetAccountInfo(CancellationToken token)
        {


            while (!token.IsCancellationRequested)
            {
                // The request is not given the token, so a fetch already under way finishes before
                // cancellation is noticed.
                AccountInfo = await ApiService.GetAccountInfo(AccountId);

                // Needed because this runs outside an event handler, so Blazor would not re-render
                // otherwise; InvokeAsync puts the render on the renderer's dispatcher.
                await InvokeAsync(StateHasChanged);

                await Task.Delay(1000, token);
            }



           
        }

        /// <summary>
        /// Maps the sign of profit to a CSS colour: -5.2 gives "red", 3 gives "green", and 0 or
        /// null give "", because lifted comparisons with null are false both ways.
        /// </summary>
        private string TextColor(double? accountInfoNetProfit)
        {
            if(accountInfoNetProfit < 0.0)
            {
                return "red";
            }
            else if(accountInfoNetProfit > 0.0)
            {
                return "green";
            }
            return "";
        }
    }
}
