/*
 * Shows a fixed deposit status page whose body is a static Russian message, differing from its
 * sibling page only in that text. Before the base initialization runs, it asks the account service
 * whether a second sign-in factor is still required. When one is, it navigates to the code page
 * and returns early.
 */
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BotTrader.Client.Pages
{
    /// <summary>
    /// Because AllowAnonymous takes precedence over Authorize, visitors reach this page signed in
    /// or not; the code check still runs for each of them.
    /// </summary>
    [Authorize]
    [AllowAnonymous]
    [Route("/PaymentSuccess")]
    public class PaymentSuccess : ComponentBase
    {
        #region Inject
        [Inject]
        private IApiService ApiService { get; set; }

        [Inject]
        private IAccountService AccountService { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; }
        #endregion


        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Sample Brokerage")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n\r\n");
            // The page, heading and message are written as a single unescaped markup string with
            // no bound values.
            builder.AddMarkupContent(4,
                "<div class=\"twofactorpage\"><div class=\"twofactorpage__body\"><div class=\"page-title flex-c\">" +
                "<span class=\"flex-c page-title__brd page-title__brd_succ\">\r\n                Deposit\r\n            </span></div>\r\n        " +
                "<div class=\"twosuccess flex-c-j\">\r\n            Оплата была выполнена успешно, ожидайте пополнение!\r\n        </div></div></div>");
        }

        protected override async Task OnInitializedAsync()
        {
            if(await AccountService.CheckIsNeedTwoFa().ConfigureAwait(false))
            {
                NavigationManager.NavigateTo("/loginWith2Fa");
                return;
            }

            await base.OnInitializedAsync().ConfigureAwait(false);
        }


    }
}
