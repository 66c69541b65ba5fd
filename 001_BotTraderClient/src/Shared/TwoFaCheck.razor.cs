/*
 * Shows a red warning with a link to /Enable2Fa while the account service reports two-factor
 * authentication disabled, otherwise rendering nothing. The check repeats on initialization and
 * after each render.
 */
using BotTrader.Client.Auth.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BotTrader.Client.Shared;

[Authorize]
public class TwoFaCheck : ComponentBase
{
    [Inject]
    private IAccountService _accountService { get; set; } = default!;

    public bool IsShow { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsShow)
        {
            builder.AddMarkupContent(0, "<h1 class=\"mainbar__heading__title\" style=\"color:Red\">2Fa disabled.</h1>\r\n    ");
            builder.AddMarkupContent(1, "<h2 class=\"mainbar__heading__title\"><a style=\"color:yellow\" href=\"/Enable2Fa\">Click here to enable 2Fa.</a></h2>");
        }
    }

    protected override async Task OnInitializedAsync()
    {
        var isEnabled = await _accountService.CheckIsTwoFaEnabled();
        // A false result from the service makes the warning visible.
        IsShow = !isEnabled;
        await base.OnInitializedAsync();
    }
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {

        // Changing IsShow after render does not re-render by itself; the new value shows at the
        // next render.
        var isEnabled = await _accountService.CheckIsTwoFaEnabled();
        IsShow = !isEnabled;
        await base.OnAfterRenderAsync(firstRender);

    }
}
