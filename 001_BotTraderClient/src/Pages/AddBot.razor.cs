/*
 * Razor page code-behind where a signed-in user fills in a bot work item and submits it. On load,
 * users still needing two-factor sign-in are sent away; otherwise the form gets a default symbol
 * and the symbol and trade-account lists. Submit validates, posts the item, then opens the active
 * bots page.
 */
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Services;
using BotTrader.Shared.BotModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace BotTrader.Client.Pages;

[Authorize]
[Route("/AddBot")]
public partial class AddBot
{
    [Inject] IAccountService _accountService { get; set; } = null!;
    [Inject] NavigationManager _navigationManager { get; set; } = null!;
    [Inject] IApiService _apiService { get; set; } = null!;

    private EditContext? _editContext;

    private BotWorkItemRequest _workItem = new();
    private List<string>? _symbols;
    private List<long>? _tradeAccounts;

    async Task HandleSubmit()
    {
        // The edit context stays null when initialization redirected to two-factor sign-in, so
        // submit then does nothing.
        if (_editContext is not null && _editContext.Validate())
        {
            await _apiService.AddBot(_workItem);

            _navigationManager.NavigateTo("/ActiveBots");
        }
    }

    void HandleReset()
    {
        _workItem = new BotWorkItemRequest();

        _workItem.CandleInfo.Symbol = "EURUSD";

        // A fresh edit context is required because the old one still tracks the discarded model
        // instance.
        _editContext = new EditContext(_workItem);
    }

    protected override async Task OnInitializedAsync()
    {
        if (await _accountService.CheckIsNeedTwoFa())
        {
            _navigationManager.NavigateTo("/loginWith2Fa");
            return;
        }

        _workItem.CandleInfo.Symbol = "EURUSD";
        _editContext = new EditContext(_workItem);
        _symbols = await _apiService.GetSymbols();
        _tradeAccounts = await _apiService.GetTradeAccounts();

        await base.OnInitializedAsync();
    }
}
