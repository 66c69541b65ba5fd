/*
 * On initialization it sends the browser to the relative path "login", resolved against the app's
 * base URI, and draws nothing itself.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace BotTrader.Client.Pages
{
    [Authorize]
    public class LoginRedirect : ComponentBase
    {
        [Inject] private NavigationManager UriHelper { get; set; }


        protected override void OnInitialized()
        {
            UriHelper.NavigateTo("login");
        }

    }
}
