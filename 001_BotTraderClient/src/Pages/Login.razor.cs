/*
 * Renders the email and password form and runs the first sign-in step. LoginAsync sends the two
 * bound fields through the account service and sets IsLoginError, which drives the red message on
 * the next render. On success it goes to the code page when a second factor is owed, and to the
 * home page otherwise. OnInitializedAsync starts stopping the notification service and writes
 * parts of the current URI to the browser console, including the last two labels of the host name.
 */
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Services;
using BotTrader.Client.Shared;
using BotTrader.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BotTrader.Client.Pages
{
    /// <summary>
    /// AllowAnonymous overrides Authorize in ASP.NET Core authorization, so this page opens for
    /// users who are not yet signed in.
    /// </summary>
    [Authorize]
    [AllowAnonymous]
    [Route("/login")]
    [Layout(typeof(EmptyLayout))]
    public class Login : ComponentBase
    {
        #region Inject
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private INotificationService NotificationService { get; set; }

        [Inject]
        private IAccountService _accountService { get; set; }
        #endregion


        /// <summary>
        /// Filled by onchange binding, so a value reaches the property when the input changes and
        /// loses focus, not on each keystroke.
        /// </summary>
        public string? Email { get; set; }
        public string? Password { get; set; }

        /// <summary>
        /// Set by each login attempt and read by BuildRenderTree. It is false on first load, so no
        /// message shows then.
        /// </summary>
        private bool IsLoginError = false;


        /// <summary>
        /// The button has type button, so clicking it runs LoginAsync without submitting the form
        /// to its ./ action.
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
                builder.AddMarkupContent(12, "<h2 style=\"color:red\">Email or trade account id is invalid</h2>");
            }

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "formAuth__item");
            builder.AddMarkupContent(15, "<label class=\"formAuth__label\">Email Address</label>\r\n                ");
            builder.OpenElement(16, "input");
            builder.AddAttribute(17, "type", "email");
            builder.AddAttribute(18, "class", "formAuth__input");
            builder.AddAttribute(19, "id", "email");
            builder.AddAttribute(20, "name", "email");
            // Two-way binding: the current value is formatted into the attribute, and the binder
            // writes the changed text back. SetUpdatesAttributeName tells the renderer that the
            // browser may change value itself.
            builder.AddAttribute(21, "value", BindConverter.FormatValue(Email));
            builder.AddAttribute(22, "onchange", EventCallback.Factory.CreateBinder(this, value => Email = value, Email));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(23, "\r\n            ");

            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "formAuth__item");
            builder.AddMarkupContent(26, "<label class=\"formAuth__label\">Password</label>\r\n                ");
            builder.OpenElement(27, "input");
            builder.AddAttribute(28, "type", "password");
            builder.AddAttribute(29, "class", "formAuth__input");
            builder.AddAttribute(30, "id", "Password");
            builder.AddAttribute(31, "name", "Password");
            builder.AddAttribute(32, "value", BindConverter.FormatValue(Password));
            builder.AddAttribute(33, "onchange", EventCallback.Factory.CreateBinder(this, value => Password = value, Password));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(34, "\r\n            ");

            builder.OpenElement(35, "button");
            builder.AddAttribute(36, "type", "button");
            builder.AddAttribute(37, "class", "formAuth__btn");
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginAsync));
            builder.AddContent(39, "Log In");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// StopAsync is called without awaiting, so initialization goes on while it runs and its
        /// outcome is not observed here.
        /// </summary>
        protected override Task OnInitializedAsync()
        {
            
            NotificationService.StopAsync();

            Console.WriteLine("BaseUri " + NavigationManager.BaseUri);
            Console.WriteLine("Uri " + NavigationManager.Uri);
            Console.WriteLine($"AbsoluteUri {NavigationManager.ToAbsoluteUri(NavigationManager.Uri)}");
            Console.WriteLine("host " + NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Host);
            Console.WriteLine($"HostNameType {NavigationManager.ToAbsoluteUri(NavigationManager.Uri).HostNameType}");
            Console.WriteLine("AbsoluteUri " + NavigationManager.ToAbsoluteUri(NavigationManager.Uri).AbsoluteUri);
            Console.WriteLine("Fragment " + NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Fragment);
            Console.WriteLine("Scheme " + NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Scheme);
            Console.WriteLine("Query " + NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Query);


            // Keeps the last two dot-separated labels of the host; for example, "a.b.c" gives
            // "b.c". A host with no dot, such as localhost, is used whole. The result is only
            // written to the console.
            string[] parts = NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Host.Split('.');
            string topLevelDomain = parts.Length >= 2 ? string.Join(".", parts[^2..]) : NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Host;

            Console.WriteLine("top level " + topLevelDomain);

            return base.OnInitializedAsync();
        }



        /// <summary>
        /// The first step sends an empty TwoFa. A failed login returns at once with the flag set,
        /// and the re-render after this click shows the message. A success clears the flag before
        /// the code check chooses between the code page and the home page.
        /// </summary>
        private async Task LoginAsync()
        {
            var loginModel = new LoginModel() { Email = Email, Password = Password, TwoFa = "" };

            var isLoginSuccessfully = await _accountService.LoginAsync(loginModel);
            IsLoginError = !isLoginSuccessfully;

            if (IsLoginError)
            {
                return;
            }

            if (await _accountService.CheckIsNeedTwoFa())
            {
                NavigationManager.NavigateTo("/loginWith2Fa");
                return;
            }

            NavigationManager.NavigateTo("/");
        }

    }
}
