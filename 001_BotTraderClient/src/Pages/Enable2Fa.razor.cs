using BotTrader.Client.Auth.Services;
using BotTrader.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BotTrader.Client.Pages;

[Authorize]
[Route("/Enable2Fa")]
public partial class Enable2Fa
{
    [Inject] IAccountService _accountService { get; set; } = null!;
    [Inject] NavigationManager _navigationManager { get; set; } = null!;

    private Enable2FaResponse? _enable2FaResponse;
    private string? _code;
    private bool _isError;

    protected override async Task OnInitializedAsync()
    {
        _enable2FaResponse = await _accountService.GetEnable2Fa();
    }

    async Task EnableAsync()
    {
        _isError = !await _accountService.SetEnable2Fa(new Enable2FaRequest { Token = _code });
        if (!_isError)
        {
            _navigationManager.NavigateTo("/");
        }
    }
}
