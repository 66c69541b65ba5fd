/*
 * Renders a single masked field for the authentication code and submits it as the second sign-in
 * step. LoginAsync sends the bound code, then asks the account service whether a code is still
 * owed. If one is, the error shows on the next render; otherwise the page goes home. Success is
 * judged only by that second check, not by any result of the submit call.
 */
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Shared;
using BotTrader.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BotTrader.Client.Pages
{
    /// <summary>
    /// AllowAnonymous wins over Authorize, so the page stays reachable while sign-in is only half
    /// done.
    /// </summary>
    [Authorize]
    [AllowAnonymous]
    [Route("/loginWith2Fa")]
    [Layout(typeof(EmptyLayout))]
    public class LoginWith2Fa : ComponentBase
    {
        #region Inject
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private IAccountService _accountService { get; set; }
        #endregion

        /// <summary>
        /// Bound on change like the login fields. It stays null if the user never types, and is
        /// then sent as a null token.
        /// </summary>
        public string? TwoFa { get; set; }

        private bool IsLoginError = false;

        /// <summary>
        /// Same layout as the login form with one field. The input is type password, so the code is
        /// masked, and the button type keeps the form from submitting.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Sample Brokerage")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "formAuth");
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "formAuth__form");
            builder.AddMarkupContent(8, "<h2 class=\"formAuth__title flex-c-j\"><img src=\"images/logobig.svg\" alt></h2>\r\n        ");

            builder.OpenElement(9, "form");
            builder.AddAttribute(10, "action", "./");
            builder.AddAttribute(11, "class", "formAuth__wrapp flex-c-j");
            if (IsLoginError)
            {
                builder.AddMarkupContent(12, "<h2 style=\"color:red\">Authentication code is invalid</h2>");
            }

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "formAuth__item");
            builder.AddMarkupContent(15, "<label class=\"formAuth__label\">Authentication code</label>\r\n                ");
            builder.OpenElement(16, "input");
            builder.AddAttribute(17, "type", "password");
            builder.AddAttribute(18, "class", "formAuth__input");
            builder.AddAttribute(19, "id", "Password");
            builder.AddAttribute(20, "name", "Password");
            builder.AddAttribute(21, "value", BindConverter.FormatValue(TwoFa));
            builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, value => TwoFa = value, TwoFa));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n            ");

            builder.OpenElement(24, "button");
            builder.AddAttribute(25, "type", "button");
            builder.AddAttribute(26, "class", "formAuth__btn");
            builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginAsync));
            builder.AddContent(28, "Confirm code");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task LoginAsync()
        {
            // Cleared first so a previous failure does not linger. For example, after a wrong code
            // then the right one, the first click sets the flag and the second clears it and
            // navigates.
            IsLoginError = false;
            var loginModel = new Enable2FaRequest() { Token = TwoFa};

           await _accountService.LoginWith2FaAsync(loginModel);

            if (await _accountService.CheckIsNeedTwoFa())
            {
                IsLoginError = true;
            }
            else
            {
                IsLoginError = false;
                NavigationManager.NavigateTo("/");
            }
        }


    }
}
