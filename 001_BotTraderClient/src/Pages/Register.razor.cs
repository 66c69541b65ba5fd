using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BotTrader.Client.Services;
using BotTrader.Client.Services.Api;
using BotTrader.Client.Shared;
using BotTrader.Shared.CmsModels;
using BotTrader.Shared.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BotTrader.Client.Pages;

/// <summary>
/// AllowAnonymous overrides Authorize, so visitors who are not signed in can still open the
/// registration page.
/// </summary>
[Authorize]
[AllowAnonymous]
[Layout(typeof(EmptyLayout))]
[Route("/register")]
public class Register : ComponentBase
{
    private string? ErrorMessage;
    public string Email { get; set; }
    public string Password { get; set; }
    private IEnumerable<OfferModel> Offers { get; set; }
    private OfferModel SelectedOffer { get; set; }

    private EditContext _editContext;
    private bool? IsRegisterError = false;
    private RegisterClientRequest _registerClientRequest = new();
    private bool _isScriptLoaded;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddMarkupContent(0, "<link rel=\"stylesheet\" href=\"css/register.css?2\">\r\n\r\n\r\n");
        builder.OpenComponent<PageTitle>(1);
        // This sets the browser tab title for this page only.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(title => title.AddContent(3, "Northwind Holdings")));
        builder.CloseComponent();

        // Nothing beyond the title renders until offers arrive. OnInitializedAsync assigns Offers
        // only after the call returns.
        if (Offers == null)
        {
            builder.AddMarkupContent(4, "<p>Loading...</p>");
            return;
        }

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "site-app flex");
        builder.AddMarkupContent(7,
            "<div class=\"site-app__left flex-c-j\"><a href class=\"logo\"><img src=\"images/logo.svg\" alt></a>\r\n" +
            "<span class=\"site-app__descr\">\r\n" +
            "To continue registering on the Northwind Trading platform, please select\r\n" +
            "one of the appropriate categories. After selecting the\r\n" +
            "required category, a registration form will open.\r\n" +
            "</span>\r\n\r\n" +
            "<div class=\"site-app__mob\">\r\nScroll down\r\n<img src=\"images/down.svg\" alt></div></div>\r\n");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "site-app__content");
        builder.AddAttribute(10, "id", "content");
        builder.AddMarkupContent(11,
            "<div class=\"site-app__grayblock\"><div class=\"site-app__steps steps flex\">" +
            "<div class=\"steps__item steps__item1 flex\"><span class=\"steps__circlebar\"><span class=\"steps__circle\"></span></span>\r\n" +
            "<span class=\"steps__name\">Step 1</span>\r\n" +
            "<span class=\"steps__action\">Select a category</span></div>\r\n" +
            "<div class=\"steps__item steps__item2 flex\"><span class=\"steps__circlebar\"><span class=\"steps__circle\"></span></span>\r\n" +
            "<span class=\"steps__name\">Step 2</span>\r\n" +
            "<span class=\"steps__action\">Fill out the form</span></div>\r\n" +
            "<div class=\"steps__item steps__item3 flex\"><span class=\"steps__circlebar\"><span class=\"steps__circle\"></span></span>\r\n" +
            "<span class=\"steps__name\">Step 3</span>\r\n" +
            "<span class=\"steps__action\">Everything is ready</span></div></div></div>\r\n");

        // Step 1: category selection
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "paneltab paneltab1");
        builder.AddMarkupContent(14, "<span class=\"site-app__selected\">Select a category:</span>\r\n");
        builder.OpenElement(15, "ul");
        builder.AddAttribute(16, "class", "site-app__category category list-reset");
        foreach (var offer in Offers)
        {
            builder.OpenElement(17, "li");
            // Each click handler captures its own offer. A foreach variable is fresh per
            // iteration, so every item selects the offer it shows.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectOffer(offer)));
            builder.AddAttribute(19, "class", "category__item");
            builder.OpenElement(20, "span");
            builder.AddContent(21, offer.Name);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(22, "\r\n");

        // Step 2: registration form
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "paneltab paneltab2");
        builder.AddMarkupContent(25, "<span class=\"steps__title2 flex-c-j\">Fill out the form</span>\r\n");

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "paneltab__toggle paneltab__toggle1  paneltab__toggle_active");
        builder.AddMarkupContent(28, "<span class=\"paneltab__header flex-c\">\r\nPersonal data\r\n</span>\r\n");
        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "paneltab__body");
        builder.AddAttribute(31, "style", "display: block;");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "paneltab__wrapp flex");
        AddInputField(builder, 34, "First name", "text", "paneltab__input toggle1", "firstname",
            _registerClientRequest.FirstName, value => _registerClientRequest.FirstName = value);
        AddInputField(builder, 35, "Last name", "text", "paneltab__input toggle1", "lastname",
            _registerClientRequest.LastName, value => _registerClientRequest.LastName = value);
        AddInputField(builder, 36, "Email address", "email", "paneltab__input toggle1", "email",
            _registerClientRequest.Email, value => _registerClientRequest.Email = value);
        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "paneltab__el");
        builder.AddMarkupContent(39, "<span class=\"paneltab__label\">Birthday</span>\r\n");
        builder.OpenElement(40, "input");
        builder.AddAttribute(41, "type", "date");
        builder.AddAttribute(42, "class", "paneltab__input datefilter__date toggle1");
        builder.AddAttribute(43, "id", "birthday");
        // The value is formatted as yyyy-MM-dd with the invariant culture because a date input
        // accepts only that format, whatever the browser locale.
        builder.AddAttribute(44, "value", BindConverter.FormatValue(_registerClientRequest.BirthDay, "yyyy-MM-dd", CultureInfo.InvariantCulture));
        // The binder parses with the same format and culture, so a value shown to the user reads
        // back to the same date.
        builder.AddAttribute(45, "onchange", EventCallback.Factory.CreateBinder(this,
            (DateTime value) => _registerClientRequest.BirthDay = value,
            _registerClientRequest.BirthDay, "yyyy-MM-dd", CultureInfo.InvariantCulture));
        // This tells the renderer that the browser changes "value" itself. Re-rendering then does
        // not overwrite what the user just typed.
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(46, "\r\n");

        builder.OpenElement(47, "div");
        builder.AddAttribute(48, "class", "paneltab__toggle paneltab__toggle2");
        builder.AddMarkupContent(49, "<span class=\"paneltab__header flex-c\">\r\nContact details\r\n</span>\r\n");
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "paneltab__body");
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "paneltab__wrapp flex");
        AddInputField(builder, 54, "Phone number", "tel", "paneltab__input toggle2", "phone",
            _registerClientRequest.PhoneNumber, value => _registerClientRequest.PhoneNumber = value);
        AddInputField(builder, 55, "Country", "text", "paneltab__input toggle2", "county",
            _registerClientRequest.Country, value => _registerClientRequest.Country = value);
        AddInputField(builder, 56, "City", "text", "paneltab__input toggle2", "city",
            _registerClientRequest.City, value => _registerClientRequest.City = value);
        AddInputField(builder, 57, "Address", "text", "paneltab__input toggle2", "address",
            _registerClientRequest.Address, value => _registerClientRequest.Address = value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(58, "\r\n");

        builder.OpenElement(59, "div");
        builder.AddAttribute(60, "class", "paneltab__toggle paneltab__toggle3");
        builder.AddMarkupContent(61, "<span class=\"paneltab__header flex-c\">\r\nAdditional information\r\n</span>\r\n");
        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "paneltab__body");
        builder.OpenElement(64, "div");
        builder.AddAttribute(65, "class", "paneltab__wrapp flex");
        AddInputField(builder, 66, "PostCode", "text", "paneltab__input toggle3", "postcode",
            _registerClientRequest.PostCode, value => _registerClientRequest.PostCode = value);
        var fieldNumber = 0;
        foreach (var info in _registerClientRequest.CustomRegisterData)
        {
            fieldNumber++;
            // Every custom field shares sequence 67. The region inside AddInputField keeps their
            // contents apart, so the diff matches them by position in the list. Ids run from
            // field1 upward in list order, and the label is the CustomRegisterInfoId text.
            AddInputField(builder, 67, info.CustomRegisterInfoId, "text", "paneltab__input toggle3", $"field{fieldNumber}",
                info.Value, value => info.Value = value);
        }
        AddInputField(builder, 68, "Password", "password", "paneltab__input toggle3", "password",
            _registerClientRequest.Password, value => _registerClientRequest.Password = value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(69, "\r\n");

        builder.OpenElement(70, "div");
        builder.AddAttribute(71, "class", "flex-c paneltab__action");
        builder.OpenElement(72, "button");
        builder.AddAttribute(73, "class", "paneltab__btn paneltab__prev paneltab__btn_black btn");
        builder.AddAttribute(74, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackToStart));
        builder.AddContent(75, "Back to start");
        builder.CloseElement();
        builder.AddMarkupContent(76, "\r\n");
        builder.OpenElement(77, "button");
        builder.AddAttribute(78, "class", "paneltab__btn paneltab__next paneltab__btn_blue btn");
        builder.AddAttribute(79, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Register2323));
        builder.AddContent(80, "Next step");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(81, "\r\n");

        // Step 3: result
        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "paneltab paneltab3");
        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "class", "flextab");
        // IsRegisterError is tri-state. Null means a request is in progress, false means success,
        // and true means failure. Step 3 shows one of these three panels accordingly.
        if (IsRegisterError == null)
        {
            builder.AddMarkupContent(86, "<span class=\"steps__title2 flex-c-j\">Registration in progress, please wait.</span>");
        }
        else if (IsRegisterError == false)
        {
            builder.AddMarkupContent(87, "<span class=\"steps__title2 flex-c-j\">Registration is complete!</span>\r\n");
            builder.AddMarkupContent(88,
                "<div class=\"paneltab3__text\"><p>\r\n" +
                "After 20 seconds, you will be automatically redirected to your personal account.\r\n" +
                "Thank you for registering.\r\n" +
                "</p>\r\n<br>\r\n" +
                "<p>Sincerely, the Northwind Holdings team!</p></div>");
            builder.OpenElement(89, "div");
            builder.AddAttribute(90, "class", "flex-c-j mta");
            var host = NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Host;
            // Keeps only the last two host labels so the dashboard link points at the parent
            // domain, for example "signup.example.com" becomes "example.com". A host with one
            // label, such as "localhost", is used as it stands.
            var domain = host.Split('.') is { Length: > 1 } hostParts
                ? string.Join(".", hostParts[^2..])
                : host;
            builder.OpenElement(91, "a");
            builder.AddAttribute(92, "href", $"https://client.{domain}/");
            builder.AddAttribute(93, "class", "paneltabgo__btn btn");
            builder.AddContent(94, "Go to dashboard");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.AddMarkupContent(95, "<span class=\"steps__title2 flex-c-j\">Error while registration!</span>\r\n");
            builder.OpenElement(96, "div");
            builder.AddAttribute(97, "class", "paneltab3__text");
            builder.AddMarkupContent(98, "<p>\r\nPlease try again\r\n</p>\r\n<br>\r\n");
            builder.OpenElement(99, "p");
            builder.AddContent(100, ErrorMessage);
            builder.CloseElement();
            builder.AddMarkupContent(101, "\r\n<br>\r\n");
            builder.AddMarkupContent(102, "<p>Sincerely, the Northwind Holdings team!</p>");
            builder.CloseElement();
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "flex-c-j mta");
            builder.OpenElement(105, "a");
            builder.AddAttribute(106, "class", "paneltabgo__btn btn");
            builder.AddAttribute(107, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackToStart));
            builder.AddContent(108, "Retry");
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // The script is loaded once, on the first render after the initial one. The initial render
        // happens while offers are still loading and shows only "Loading...", so the elements
        // register.js works on do not exist yet.
        if (!_isScriptLoaded && !firstRender)
        {
            _isScriptLoaded = true;
            
            // The path is rooted so it resolves the same regardless of the current route.
            var jsFilePath = $"/js/register.js";
            await JSRuntime.InvokeVoidAsync("loadJs", jsFilePath).ConfigureAwait(false);
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    [Inject] private ICookieService CookieService { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; }

    [Inject] private ICmsServerProxyApi CmsServerProxyApi { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] INotificationService NotificationService { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Notifications are stopped before anything else, so this page does not keep that
        // connection open while offers load.
        await NotificationService.StopAsync().ConfigureAwait(false);

        var offers = await CmsServerProxyApi.GetOffersAsync("00a8d5a3-143b-49bc-99ce-9a274a488ad0").ConfigureAwait(false);
        Offers = offers;
        // The edit context tracks the same request instance that the inputs write into.
        _editContext = new(_registerClientRequest);

        await base.OnInitializedAsync().ConfigureAwait(false);
    }

    private async Task RegisterAsync()
    {
        var response = await CmsServerProxyApi.CreateUserAsync(_registerClientRequest).ConfigureAwait(false);
        // A response without Success becomes true and shows the error panel. A successful response
        // becomes false and shows the completion panel.
        IsRegisterError = !response.Success;

        if (IsRegisterError == null)
            return;
        
        if (IsRegisterError == false)
        {
            // Same two-label rule as the dashboard link in the render tree. The cookie domain and
            // the redirect target must agree, or the dashboard at client.<domain> would not see
            // the cookie.
            var topLevelDomainOnly = NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Host
                .Split('.') is { Length: > 1 } tldSplit
                    ? string.Join(".", tldSplit[^2..]) // Last two elements for top-level domain
                    : NavigationManager.ToAbsoluteUri(NavigationManager.Uri).Host; // Fallback to host if fewer than 2 segments
            
            Console.WriteLine("top level " + topLevelDomainOnly);
            
            // The cookie is set for the parent domain so the client subdomain can read "co-auth"
            // after the redirect.
            await CookieService.SetCookie("co-auth", response.Token, 30, topLevelDomainOnly);

            // This is not awaited, so RegisterAsync returns at once and the success panel renders.
            // Navigation happens about 20 seconds later, and forceLoad is needed because the
            // target is another origin.
            Task.Delay(TimeSpan.FromSeconds(20))
                .ContinueWith(_ => NavigationManager.NavigateTo($"https://client.{topLevelDomainOnly}/", true));
        }
        else
        {
            // ErrorMessage is displayed in the error panel. When it is null, that paragraph
            // renders empty.
            ErrorMessage = response?.ErrorMessage;
        }
    }

    private async Task SelectOffer(OfferModel offer)
    {
        // Adds one empty entry per custom info of the chosen offer, named by that info's Name.
        // These entries then render as extra inputs in the additional information panel.
        var customRegisterData = offer.CustomRegisterInfos.Select(x => new CustomRegisterDataRequest(x.Name));
        _registerClientRequest.CustomRegisterData.AddRange(customRegisterData);
        _registerClientRequest.OfferId = offer.OfferId;
        SelectedOffer = offer;
        // The JS side is told a category was picked, so it can move the page from step 1 to the
        // form.
        await JSRuntime.InvokeVoidAsync("OfferIsSelected").ConfigureAwait(false);
    }

    private async Task Register2323()
    {
        // Required fields are checked in JavaScript. Submission proceeds only when DataIsFilled
        // returns true; otherwise the click does nothing here.
        var formIsFilled = await JSRuntime.InvokeAsync<bool>("DataIsFilled").ConfigureAwait(false);

        if (!formIsFilled)
            return;

        await RegisterAsync().ConfigureAwait(false);
    }

    private async Task BackToStart()
    {
        // A forced reload rebuilds the component from scratch. This clears the request, the custom
        // data entries and the result state, and it also reruns the script load.
        NavigationManager.NavigateTo("/register", true);
    }

    private void AddInputField(RenderTreeBuilder builder, int sequence, string label, string type, string inputClass,
        string id, string value, Action<string> setValue)
    {
        // Opening a region gives this field its own sequence space, so the fixed numbers 0–11
        // below never collide between calls. Without it, several fields rendered at one sequence
        // would confuse the diff.
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "paneltab__el");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "paneltab__label");
        builder.AddContent(4, label);
        builder.CloseElement();
        builder.AddMarkupContent(5, "\r\n");
        builder.OpenElement(6, "input");
        builder.AddAttribute(7, "type", type);
        builder.AddAttribute(8, "class", inputClass);
        builder.AddAttribute(9, "id", id);
        // The current model value is written to the input, and the onchange binder below writes
        // user input back through setValue. Together they form a manual two-way bind.
        builder.AddAttribute(10, "value", BindConverter.FormatValue(value));
        builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
