/*
 * Authorized Blazor page at /ActiveBots that lists the user's bot work items and lets the user
 * start, stop, close all orders for, edit or delete each one. OnInitializedAsync first asks the
 * account service whether two-factor sign-in is still required and redirects if so; otherwise it
 * fills _items from ApiService. BuildRenderTree shows a loading line while _items is null, then
 * renders the same items twice, as a table and as a stacked mobile list, wired to the same
 * handlers. The start, stop and delete handlers call ApiService and then reload _items, and
 * OnAfterRenderAsync loads a page script once the list exists.
 */
using System.Net.Http.Json;
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Services;
using BotTrader.Shared.BotModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BotTrader.Client.Pages;

[Authorize]
[Route("/ActiveBots")]
public class ActiveBots : ComponentBase
{
    /// <summary>
    /// Used only by OnAfterRenderAsync to call the global JavaScript function loadJs.
    /// InvokeVoidAsync resolves that name in the browser at call time, so the function has to exist
    /// on the page or the call fails.
    /// </summary>
    [Inject] private IJSRuntime _js { get; set; } = default!;

    /// <summary>
    /// Receives the chosen item in EditClick just before navigation to /EditBot; this page only
    /// writes to it and never reads it back.
    /// </summary>
    [Inject] private IBotManagerService BotManagerService { get; set; } = default!;
    /// <summary>
    /// Drives both redirects on this page: to /loginWith2Fa during initialization and to /EditBot
    /// from the Edit action.
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Consulted once, at the start of OnInitializedAsync, to decide whether the page may load its
    /// data at all.
    /// </summary>
    [Inject] private IAccountService _accountService { get; set; } = default!;

    /// <summary>
    /// Every server round trip on the page goes through this service: the list fetch plus the
    /// start, stop, delete and close-all calls, each of which takes the whole item as its argument.
    /// </summary>
    [Inject] private IApiService ApiService { get; set; } = default!;

    [Inject] private ITokenManagerService _tokenManagerService { get; set; }

    [Inject] private HttpClient Http { get; set; } = default!;
    /// <summary>
    /// Null means not loaded yet: BuildRenderTree then emits only the loading text, and
    /// OnAfterRenderAsync holds back the script. Handlers replace the whole list instead of editing
    /// it in place, so if GetWorkItems returned null the page would go back to showing the loading
    /// text.
    /// </summary>
    private List<BotWorkItemRequest> _items;

    /// <summary>
    /// Once-per-instance guard for the script load. It is never reset, so within one component
    /// instance the script is requested at most once; a new instance of the page starts with it
    /// false again.
    /// </summary>
    private bool _isScriptLoaded;

    /// <summary>
    /// Hand-written equivalent of Razor markup. Each sequence number is a literal tied to one call
    /// site and rises in source order, which lets the renderer diff successive renders by matching
    /// frames; computing them or sharing one number between two call sites would break that
    /// matching. Inside the loops the same numbers repeat for every item, and because no keys are
    /// set, rows are matched to the previous render's rows by position, so after a reload a row's
    /// DOM is reused for whichever item now sits at that index.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The title is emitted before the null check, so it is set both while loading and after
        // the list arrives.
        builder.OpenComponent<PageTitle>(0);
        // Sequence 2 belongs to the frames built when this fragment runs, not to this component's
        // top-level frame list, so it does not clash with the numbers that follow.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, "Example Trading")));
        builder.CloseComponent();

        // Until OnInitializedAsync assigns _items, only the title and this placeholder render. The
        // early return skips the whole layout, including both item loops, so neither loop ever
        // runs over a null list.
        if (_items == null)
        {
            // Static markup with no bindings; the next render after the list arrives replaces it
            // with the page layout.
            builder.AddMarkupContent(3, "<p><em>Loading...</em></p>");
            return;
        }

        // Page wrapper, closed by the last of the three CloseElement calls at the end of the
        // method.
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "activebots-page");
        // Static header with an icon and a link back to the root path. As markup content it is
        // inserted as raw HTML and compared as one string between renders, never diffed element by
        // element.
        builder.AddMarkupContent(6, "<div class=\"page-title flex-c\"><span class=\"flex-c page-title__brd\"><svg width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M24 12C24 15.1826 22.7357 18.2348 20.4853 20.4853C18.2348 22.7357 15.1826 24 12 24C8.8174 24 5.76516 22.7357 3.51472 20.4853C1.26428 18.2348 0 15.1826 0 12C0 11.7348 0.105357 11.4804 0.292893 11.2929C0.48043 11.1054 0.734784 11 1 11C1.26522 11 1.51957 11.1054 1.70711 11.2929C1.89464 11.4804 2 11.7348 2 12C2 13.9778 2.58649 15.9112 3.6853 17.5557C4.78412 19.2002 6.3459 20.4819 8.17317 21.2388C10.0004 21.9957 12.0111 22.1937 13.9509 21.8079C15.8907 21.422 17.6725 20.4696 19.0711 19.0711C20.4696 17.6725 21.422 15.8907 21.8079 13.9509C22.1937 12.0111 21.9957 10.0004 21.2388 8.17317C20.4819 6.3459 19.2002 4.78412 17.5557 3.6853C15.9112 2.58649 13.9778 2 12 2C11.7348 2 11.4804 1.89464 11.2929 1.70711C11.1054 1.51957 11 1.26522 11 1C11 0.734784 11.1054 0.48043 11.2929 0.292893C11.4804 0.105357 11.7348 0 12 0C15.1815 0.00344108 18.2318 1.26883 20.4815 3.51852C22.7312 5.76821 23.9966 8.81846 24 12ZM10.277 11H8C7.73478 11 7.48043 11.1054 7.29289 11.2929C7.10536 11.4804 7 11.7348 7 12C7 12.2652 7.10536 12.5196 7.29289 12.7071C7.48043 12.8946 7.73478 13 8 13H10.277C10.4297 13.2652 10.6414 13.4917 10.8958 13.662C11.1501 13.8323 11.4402 13.9417 11.7436 13.9818C12.047 14.0219 12.3556 13.9917 12.6454 13.8934C12.9353 13.7951 13.1986 13.6314 13.415 13.415C13.6314 13.1986 13.7951 12.9353 13.8934 12.6454C13.9917 12.3556 14.0219 12.047 13.9818 11.7436C13.9417 11.4402 13.8323 11.1501 13.662 10.8958C13.4917 10.6414 13.2652 10.4297 13 10.277V7C13 6.73478 12.8946 6.48043 12.7071 6.29289C12.5196 6.10536 12.2652 6 12 6C11.7348 6 11.4804 6.10536 11.2929 6.29289C11.1054 6.48043 11 6.73478 11 7V10.277C10.7004 10.4513 10.4513 10.7004 10.277 11V11ZM1.827 8.784C2.02478 8.784 2.21812 8.72535 2.38257 8.61547C2.54702 8.50559 2.67519 8.34941 2.75088 8.16668C2.82657 7.98396 2.84637 7.78289 2.80779 7.58891C2.7692 7.39493 2.67396 7.21675 2.53411 7.07689C2.39425 6.93704 2.21607 6.8418 2.02209 6.80321C1.82811 6.76463 1.62704 6.78443 1.44432 6.86012C1.26159 6.93581 1.10541 7.06398 0.99553 7.22843C0.885649 7.39288 0.827 7.58622 0.827 7.784C0.827 8.04922 0.932357 8.30357 1.11989 8.49111C1.30743 8.67864 1.56178 8.784 1.827 8.784ZM4.221 5.207C4.41878 5.207 4.61212 5.14835 4.77657 5.03847C4.94102 4.92859 5.06919 4.77241 5.14488 4.58968C5.22057 4.40696 5.24037 4.20589 5.20179 4.01191C5.1632 3.81793 5.06796 3.63975 4.92811 3.49989C4.78825 3.36004 4.61007 3.2648 4.41609 3.22621C4.22211 3.18763 4.02104 3.20743 3.83832 3.28312C3.65559 3.35881 3.49941 3.48698 3.38953 3.65143C3.27965 3.81588 3.221 4.00922 3.221 4.207C3.221 4.47222 3.32636 4.72657 3.51389 4.91411C3.70143 5.10164 3.95578 5.207 4.221 5.207ZM7.779 2.841C7.97678 2.841 8.17012 2.78235 8.33457 2.67247C8.49902 2.56259 8.62719 2.40641 8.70288 2.22368C8.77857 2.04096 8.79837 1.83989 8.75979 1.64591C8.7212 1.45193 8.62596 1.27375 8.48611 1.13389C8.34625 0.994041 8.16807 0.8988 7.97409 0.860215C7.78011 0.821629 7.57904 0.841433 7.39632 0.91712C7.21359 0.992808 7.05741 1.12098 6.94753 1.28543C6.83765 1.44988 6.779 1.64322 6.779 1.841C6.779 2.10622 6.88436 2.36057 7.07189 2.54811C7.25943 2.73564 7.51378 2.841 7.779 2.841V2.841Z\" fill=\"#161616\"></path></svg>\r\n                List of active bots\r\n            </span>\r\n            <a href=\"/\" class=\"return flex-c\"><svg width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><g opacity=\"0.5\"><path d=\"M5.25 7.5L2.25 10.5L5.25 13.5\" stroke=\"#161616\" stroke-width=\"1.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                        <path d=\"M3 10.5H16.7812C19.5356 10.5 21.75 12.8123 21.75 15.5625V16.5\" stroke=\"#161616\" stroke-width=\"1.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></g></svg>\r\n                Go back to the main page\r\n            </a></div>\r\n        ");
        builder.AddMarkupContent(7, "<span class=\"activebots-page__t1\">\r\n            This list of active bots right now.\r\n        </span>\r\n        ");

        // Scroll wrapper for the table. It stays open after the table closes, so the mobile block
        // opened further down ends up nested inside it; the closing calls at the end of the method
        // pop the mobile list, this wrapper and the page, in that order.
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "activebots-page__tablescroll");
        builder.OpenElement(10, "table");
        builder.AddAttribute(11, "class", "activebots-page__table");
        // Header of three columns; each body row below emits exactly three matching cells.
        builder.AddMarkupContent(12, "<thead><tr><th>Symbol</th>\r\n                    <th>Interval</th>\r\n                    <th>Action</th></tr></thead>\r\n                ");
        builder.OpenElement(13, "tbody");
        // Desktop rows. In C# the foreach variable is a fresh variable on each iteration, so each
        // lambda below captures its own item and not the last one in the list.
        foreach (var item in _items)
        {
            builder.OpenElement(14, "tr");
            builder.OpenElement(15, "td");
            // AddContent writes text, so symbol values are HTML-encoded, not parsed as markup.
            // Every item needs a non-null CandleInfo, or rendering throws here.
            builder.AddContent(16, item.CandleInfo.Symbol);
            builder.CloseElement();
            builder.AddMarkupContent(17, "\r\n                        ");
            builder.OpenElement(18, "td");
            // Interval is written as text the same way; a value that is not a string is rendered
            // through its string conversion.
            builder.AddContent(19, item.CandleInfo.Interval);
            builder.CloseElement();
            builder.AddMarkupContent(20, "\r\n                        ");
            builder.OpenElement(21, "td");
            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "activebots-page__action flex-c");
            // IsStop picks exactly one of Start or Stop for each row, so the row offers the
            // opposite of the item's state as of the last fetch.
            if (item.IsStop)
            {
                builder.OpenElement(24, "a");
                builder.AddAttribute(25, "class", "activebots-page__actionhref flex-c");
                // Creating the callback with this as receiver makes the component re-render after
                // the handler's task completes. That re-render is how the reloaded _items reaches
                // the screen without an explicit StateHasChanged call.
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Start(item)));
                builder.AddMarkupContent(27, "\r\n                                        Start\r\n                                        ");
                builder.AddMarkupContent(28, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 20 20\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><g clip-path=\"url(#clip0_109_791)\"><path d=\"M9.99959 19.9998C12.1039 19.9977 14.1435 19.2717 15.7759 17.9436C17.4082 16.6156 18.5339 14.7663 18.9639 12.7063C19.394 10.6464 19.1021 8.5012 18.1375 6.63098C17.1728 4.76075 15.594 3.27938 13.6663 2.4356C13.5659 2.39115 13.4577 2.36697 13.3479 2.36447C13.2381 2.36197 13.1289 2.38119 13.0266 2.42103C12.9243 2.46086 12.8308 2.52052 12.7516 2.59659C12.6724 2.67265 12.6091 2.76362 12.5651 2.86425C12.5212 2.96489 12.4976 3.07322 12.4957 3.183C12.4938 3.29279 12.5136 3.40188 12.5539 3.50399C12.5943 3.6061 12.6545 3.69923 12.7309 3.77802C12.8074 3.85681 12.8987 3.91971 12.9996 3.9631C14.5788 4.65232 15.8725 5.86428 16.6632 7.39519C17.4539 8.92609 17.6934 10.6826 17.3414 12.3693C16.9893 14.056 16.0673 15.57 14.7302 16.6569C13.3931 17.7437 11.7226 18.337 9.99959 18.337C8.27654 18.337 6.60603 17.7437 5.26897 16.6569C3.9319 15.57 3.00983 14.056 2.65779 12.3693C2.30576 10.6826 2.54523 8.92609 3.33594 7.39519C4.12666 5.86428 5.42039 4.65232 6.99959 3.9631C7.10046 3.91971 7.19175 3.85681 7.26823 3.77802C7.34471 3.69923 7.40487 3.6061 7.44524 3.50399C7.48561 3.40188 7.50541 3.29279 7.50348 3.183C7.50156 3.07322 7.47796 2.96489 7.43404 2.86425C7.39012 2.76362 7.32674 2.67265 7.24755 2.59659C7.16836 2.52052 7.07491 2.46086 6.97259 2.42103C6.87027 2.38119 6.76108 2.36197 6.6513 2.36447C6.54153 2.36697 6.43333 2.39115 6.33292 2.4356C4.40514 3.27938 2.82637 4.76075 1.8617 6.63098C0.897036 8.5012 0.60522 10.6464 1.03525 12.7063C1.46528 14.7663 2.59098 16.6156 4.22331 17.9436C5.85565 19.2717 7.89523 19.9977 9.99959 19.9998Z\" fill=\"#161616\"></path>\r\n                                                <path d=\"M10.0003 8.33333C10.2213 8.33333 10.4333 8.24554 10.5896 8.08926C10.7459 7.93297 10.8337 7.72101 10.8337 7.5V0.833333C10.8337 0.61232 10.7459 0.400358 10.5896 0.244078C10.4333 0.0877974 10.2213 0 10.0003 0C9.77931 0 9.56735 0.0877974 9.41107 0.244078C9.25479 0.400358 9.16699 0.61232 9.16699 0.833333V7.5C9.16699 7.72101 9.25479 7.93297 9.41107 8.08926C9.56735 8.24554 9.77931 8.33333 10.0003 8.33333Z\" fill=\"#161616\"></path></g>\r\n                                            <defs><clipPath id=\"clip0_109_791\"><rect width=\"20\" height=\"20\" fill=\"#161616\"></rect></clipPath></defs></svg>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(29, "a");
                builder.AddAttribute(30, "class", "activebots-page__actionhref flex-c");
                builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Stop(item)));
                builder.AddMarkupContent(32, "\r\n                                        Stop\r\n                                        ");
                // Same icon markup as the Start branch; only the label and the bound handler tell
                // the two buttons apart.
                builder.AddMarkupContent(33, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 20 20\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><g clip-path=\"url(#clip0_109_791)\"><path d=\"M9.99959 19.9998C12.1039 19.9977 14.1435 19.2717 15.7759 17.9436C17.4082 16.6156 18.5339 14.7663 18.9639 12.7063C19.394 10.6464 19.1021 8.5012 18.1375 6.63098C17.1728 4.76075 15.594 3.27938 13.6663 2.4356C13.5659 2.39115 13.4577 2.36697 13.3479 2.36447C13.2381 2.36197 13.1289 2.38119 13.0266 2.42103C12.9243 2.46086 12.8308 2.52052 12.7516 2.59659C12.6724 2.67265 12.6091 2.76362 12.5651 2.86425C12.5212 2.96489 12.4976 3.07322 12.4957 3.183C12.4938 3.29279 12.5136 3.40188 12.5539 3.50399C12.5943 3.6061 12.6545 3.69923 12.7309 3.77802C12.8074 3.85681 12.8987 3.91971 12.9996 3.9631C14.5788 4.65232 15.8725 5.86428 16.6632 7.39519C17.4539 8.92609 17.6934 10.6826 17.3414 12.3693C16.9893 14.056 16.0673 15.57 14.7302 16.6569C13.3931 17.7437 11.7226 18.337 9.99959 18.337C8.27654 18.337 6.60603 17.7437 5.26897 16.6569C3.9319 15.57 3.00983 14.056 2.65779 12.3693C2.30576 10.6826 2.54523 8.92609 3.33594 7.39519C4.12666 5.86428 5.42039 4.65232 6.99959 3.9631C7.10046 3.91971 7.19175 3.85681 7.26823 3.77802C7.34471 3.69923 7.40487 3.6061 7.44524 3.50399C7.48561 3.40188 7.50541 3.29279 7.50348 3.183C7.50156 3.07322 7.47796 2.96489 7.43404 2.86425C7.39012 2.76362 7.32674 2.67265 7.24755 2.59659C7.16836 2.52052 7.07491 2.46086 6.97259 2.42103C6.87027 2.38119 6.76108 2.36197 6.6513 2.36447C6.54153 2.36697 6.43333 2.39115 6.33292 2.4356C4.40514 3.27938 2.82637 4.76075 1.8617 6.63098C0.897036 8.5012 0.60522 10.6464 1.03525 12.7063C1.46528 14.7663 2.59098 16.6156 4.22331 17.9436C5.85565 19.2717 7.89523 19.9977 9.99959 19.9998Z\" fill=\"#161616\"></path>\r\n                                                <path d=\"M10.0003 8.33333C10.2213 8.33333 10.4333 8.24554 10.5896 8.08926C10.7459 7.93297 10.8337 7.72101 10.8337 7.5V0.833333C10.8337 0.61232 10.7459 0.400358 10.5896 0.244078C10.4333 0.0877974 10.2213 0 10.0003 0C9.77931 0 9.56735 0.0877974 9.41107 0.244078C9.25479 0.400358 9.16699 0.61232 9.16699 0.833333V7.5C9.16699 7.72101 9.25479 7.93297 9.41107 8.08926C9.56735 8.24554 9.77931 8.33333 10.0003 8.33333Z\" fill=\"#161616\"></path></g>\r\n                                            <defs><clipPath id=\"clip0_109_791\"><rect width=\"20\" height=\"20\" fill=\"#161616\"></rect></clipPath></defs></svg>");
                builder.CloseElement();
            }

            // Close All, Edit and Delete are rendered for every item, whatever its IsStop state.
            builder.OpenElement(34, "a");
            // Unlike Start, Stop and Delete, this handler does not reload the list, so the row
            // looks the same after the click.
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseAllClick(item)));
            builder.AddAttribute(36, "class", "activebots-page__actionhref flex-c");
            builder.AddMarkupContent(37, "\r\n                                    Close All\r\n                                    ");
            builder.AddMarkupContent(38, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M5.25 5.25L18.75 18.75\" stroke=\"#161616\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                                        <path d=\"M5.25 18.75L18.75 5.25\" stroke=\"#161616\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg>");
            builder.CloseElement();
            builder.AddMarkupContent(39, "\r\n                                ");

            builder.OpenElement(40, "a");
            // Edit hands the item to another page instead of calling the server from here.
            builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditClick(item)));
            builder.AddAttribute(42, "class", "activebots-page__actionhref flex-c");
            builder.AddMarkupContent(43, "\r\n                                    Edit\r\n                                    ");
            builder.AddMarkupContent(44, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M11 4H4C3.46957 4 2.96086 4.21071 2.58579 4.58579C2.21071 4.96086 2 5.46957 2 6V20C2 20.5304 2.21071 21.0391 2.58579 21.4142C2.96086 21.7893 3.46957 22 4 22H18C18.5304 22 19.0391 21.7893 19.4142 21.4142C19.7893 21.0391 20 20.5304 20 20V13\" stroke=\"#161616\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                                        <path d=\"M18.5 2.50023C18.8978 2.1024 19.4374 1.87891 20 1.87891C20.5626 1.87891 21.1022 2.1024 21.5 2.50023C21.8978 2.89805 22.1213 3.43762 22.1213 4.00023C22.1213 4.56284 21.8978 5.1024 21.5 5.50023L12 15.0002L8 16.0002L9 12.0002L18.5 2.50023Z\" stroke=\"#161616\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg>");
            builder.CloseElement();
            builder.AddMarkupContent(45, "\r\n                                ");

            builder.OpenElement(46, "a");
            // Delete runs straight from the click; this component has no confirmation step before
            // the server call.
            builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteClick(item)));
            builder.AddAttribute(48, "class", "activebots-page__actionhref flex-c");
            builder.AddMarkupContent(49, "\r\n                                    Delete\r\n                                    ");
            builder.AddMarkupContent(50, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 20 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M16 23.25H4C3.40326 23.25 2.83097 23.0129 2.40901 22.591C1.98705 22.169 1.75 21.5967 1.75 21V6.75C1.75 6.55109 1.82902 6.36032 1.96967 6.21967C2.11032 6.07902 2.30109 6 2.5 6C2.69891 6 2.88968 6.07902 3.03033 6.21967C3.17098 6.36032 3.25 6.55109 3.25 6.75V21C3.25 21.1989 3.32902 21.3897 3.46967 21.5303C3.61032 21.671 3.80109 21.75 4 21.75H16C16.1989 21.75 16.3897 21.671 16.5303 21.5303C16.671 21.3897 16.75 21.1989 16.75 21V6.75C16.75 6.55109 16.829 6.36032 16.9697 6.21967C17.1103 6.07902 17.3011 6 17.5 6C17.6989 6 17.8897 6.07902 18.0303 6.21967C18.171 6.36032 18.25 6.55109 18.25 6.75V21C18.25 21.5967 18.0129 22.169 17.591 22.591C17.169 23.0129 16.5967 23.25 16 23.25Z\" fill=\"#161616\"></path>\r\n                                        <path d=\"M19 5.25H1C0.801088 5.25 0.610322 5.17098 0.46967 5.03033C0.329018 4.88968 0.25 4.69891 0.25 4.5C0.25 4.30109 0.329018 4.11032 0.46967 3.96967C0.610322 3.82902 0.801088 3.75 1 3.75H19C19.1989 3.75 19.3897 3.82902 19.5303 3.96967C19.671 4.11032 19.75 4.30109 19.75 4.5C19.75 4.69891 19.671 4.88968 19.5303 5.03033C19.3897 5.17098 19.1989 5.25 19 5.25Z\" fill=\"#161616\"></path>\r\n                                        <path d=\"M13 5.25C12.8011 5.25 12.6103 5.17098 12.4697 5.03033C12.329 4.88968 12.25 4.69891 12.25 4.5V2.25H7.75V4.5C7.75 4.69891 7.67098 4.88968 7.53033 5.03033C7.38968 5.17098 7.19891 5.25 7 5.25C6.80109 5.25 6.61032 5.17098 6.46967 5.03033C6.32902 4.88968 6.25 4.69891 6.25 4.5V1.5C6.25 1.30109 6.32902 1.11032 6.46967 0.96967C6.61032 0.829018 6.80109 0.75 7 0.75H13C13.1989 0.75 13.3897 0.829018 13.5303 0.96967C13.671 1.11032 13.75 1.30109 13.75 1.5V4.5C13.75 4.69891 13.671 4.88968 13.5303 5.03033C13.3897 5.17098 13.1989 5.25 13 5.25Z\" fill=\"#161616\"></path>\r\n                                        <path d=\"M10 19.5C9.80109 19.5 9.61032 19.421 9.46967 19.2803C9.32902 19.1397 9.25 18.9489 9.25 18.75V8.25C9.25 8.05109 9.32902 7.86032 9.46967 7.71967C9.61032 7.57902 9.80109 7.5 10 7.5C10.1989 7.5 10.3897 7.57902 10.5303 7.71967C10.671 7.86032 10.75 8.05109 10.75 8.25V18.75C10.75 18.9489 10.671 19.1397 10.5303 19.2803C10.3897 19.421 10.1989 19.5 10 19.5Z\" fill=\"#161616\"></path>\r\n                                        <path d=\"M13.75 18C13.5511 18 13.3603 17.921 13.2197 17.7803C13.079 17.6397 13 17.4489 13 17.25V9.75C13 9.55109 13.079 9.36032 13.2197 9.21967C13.3603 9.07902 13.5511 9 13.75 9C13.9489 9 14.1397 9.07902 14.2803 9.21967C14.421 9.36032 14.5 9.55109 14.5 9.75V17.25C14.5 17.4489 14.421 17.6397 14.2803 17.7803C14.1397 17.921 13.9489 18 13.75 18Z\" fill=\"#161616\"></path>\r\n                                        <path d=\"M6.25 18C6.05109 18 5.86032 17.921 5.71967 17.7803C5.57902 17.6397 5.5 17.4489 5.5 17.25V9.75C5.5 9.55109 5.57902 9.36032 5.71967 9.21967C5.86032 9.07902 6.05109 9 6.25 9C6.44891 9 6.63968 9.07902 6.78033 9.21967C6.92098 9.36032 7 9.55109 7 9.75V17.25C7 17.4489 6.92098 17.6397 6.78033 17.7803C6.63968 17.921 6.44891 18 6.25 18Z\" fill=\"#161616\"></path></svg>");
            builder.CloseElement();

            // Closes the action div, the action cell and the row opened at the top of the loop.
            // Dropping one of these would push every later element into the wrong parent.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        // Closes tbody, then the table; the scroll wrapper stays open.
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(51, "\r\n            ");

        // Second rendering of the same list for narrow layouts, with its own sequence numbers so
        // its frames never collide with the table's. Both blocks are always emitted and nothing in
        // this method chooses between them, so any change to the actions has to be made in both
        // loops.
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "activebots-page__mobile");
        foreach (var item in _items)
        {
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "activebots-page__mobileitems");

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "activebots-page__mobileitem flex-c");
            // Label and value pairs that repeat the table's Symbol and Interval columns for the
            // same item.
            builder.AddMarkupContent(58, "<span class=\"activebots-page__mobileName\">Symbol</span>\r\n                            ");
            builder.OpenElement(59, "span");
            builder.AddAttribute(60, "class", "activebots-page__mobileValue");
            builder.AddContent(61, item.CandleInfo.Symbol);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(62, "\r\n                        ");

            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "activebots-page__mobileitem flex-c");
            builder.AddMarkupContent(65, "<span class=\"activebots-page__mobileName\">Interval</span>\r\n                            ");
            builder.OpenElement(66, "span");
            builder.AddAttribute(67, "class", "activebots-page__mobileValue");
            builder.AddContent(68, item.CandleInfo.Interval);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(69, "\r\n                        ");

            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "activebots-page__mobileitem activebots-page__mobileitem_p0");
            // The Actions heading is static markup with no event binding in the render tree.
            builder.AddMarkupContent(72, "<span class=\"activebots-page__mobileName activebots-page__mobileNameOpen flex-c\">\r\n                                Actions\r\n                                <svg width=\"10\" height=\"6\" viewBox=\"0 0 10 6\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M0.502838 0.0019829C0.568641 0.00160239 0.633872 0.0142147 0.694791 0.0390971C0.75571 0.0639794 0.811117 0.100643 0.857837 0.146983L4.50284 3.79698L8.14784 0.146984C8.24199 0.0528321 8.36969 -6.20444e-05 8.50284 -6.20327e-05C8.63599 -6.20211e-05 8.76369 0.0528321 8.85784 0.146984C8.95199 0.241136 9.00488 0.368833 9.00488 0.501984C9.00488 0.635135 8.95199 0.762831 8.85784 0.856983L4.85784 4.85698C4.81136 4.90385 4.75606 4.94104 4.69513 4.96643C4.6342 4.99181 4.56884 5.00488 4.50284 5.00488C4.43683 5.00488 4.37148 4.99181 4.31055 4.96643C4.24962 4.94104 4.19432 4.90385 4.14784 4.85698L0.147838 0.856982C0.100973 0.810501 0.0637754 0.755201 0.0383915 0.694271C0.0130075 0.633341 -6.16009e-05 0.567989 -6.15952e-05 0.501983C-6.15894e-05 0.435977 0.0130076 0.370624 0.0383915 0.309694C0.0637755 0.248765 0.100974 0.193465 0.147838 0.146983C0.194559 0.100643 0.249965 0.0639793 0.310884 0.039097C0.371803 0.0142147 0.437034 0.00160238 0.502838 0.0019829Z\" fill=\"white\"></path></svg></span>\r\n                            ");
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "activebots-page__action flex-c");
            // Same IsStop branching as in the table, so both views offer the same action for a
            // given item.
            if (item.IsStop)
            {
                builder.OpenElement(75, "a");
                builder.AddAttribute(76, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Start(item)));
                builder.AddAttribute(77, "class", "activebots-page__actionhref flex-c");
                builder.AddMarkupContent(78, "\r\n                                        Start\r\n                                        ");
                builder.AddMarkupContent(79, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 20 20\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><g clip-path=\"url(#clip0_109_791)\"><path d=\"M9.99959 19.9998C12.1039 19.9977 14.1435 19.2717 15.7759 17.9436C17.4082 16.6156 18.5339 14.7663 18.9639 12.7063C19.394 10.6464 19.1021 8.5012 18.1375 6.63098C17.1728 4.76075 15.594 3.27938 13.6663 2.4356C13.5659 2.39115 13.4577 2.36697 13.3479 2.36447C13.2381 2.36197 13.1289 2.38119 13.0266 2.42103C12.9243 2.46086 12.8308 2.52052 12.7516 2.59659C12.6724 2.67265 12.6091 2.76362 12.5651 2.86425C12.5212 2.96489 12.4976 3.07322 12.4957 3.183C12.4938 3.29279 12.5136 3.40188 12.5539 3.50399C12.5943 3.6061 12.6545 3.69923 12.7309 3.77802C12.8074 3.85681 12.8987 3.91971 12.9996 3.9631C14.5788 4.65232 15.8725 5.86428 16.6632 7.39519C17.4539 8.92609 17.6934 10.6826 17.3414 12.3693C16.9893 14.056 16.0673 15.57 14.7302 16.6569C13.3931 17.7437 11.7226 18.337 9.99959 18.337C8.27654 18.337 6.60603 17.7437 5.26897 16.6569C3.9319 15.57 3.00983 14.056 2.65779 12.3693C2.30576 10.6826 2.54523 8.92609 3.33594 7.39519C4.12666 5.86428 5.42039 4.65232 6.99959 3.9631C7.10046 3.91971 7.19175 3.85681 7.26823 3.77802C7.34471 3.69923 7.40487 3.6061 7.44524 3.50399C7.48561 3.40188 7.50541 3.29279 7.50348 3.183C7.50156 3.07322 7.47796 2.96489 7.43404 2.86425C7.39012 2.76362 7.32674 2.67265 7.24755 2.59659C7.16836 2.52052 7.07491 2.46086 6.97259 2.42103C6.87027 2.38119 6.76108 2.36197 6.6513 2.36447C6.54153 2.36697 6.43333 2.39115 6.33292 2.4356C4.40514 3.27938 2.82637 4.76075 1.8617 6.63098C0.897036 8.5012 0.60522 10.6464 1.03525 12.7063C1.46528 14.7663 2.59098 16.6156 4.22331 17.9436C5.85565 19.2717 7.89523 19.9977 9.99959 19.9998Z\" fill=\"white\"></path>\r\n                                                <path d=\"M10.0003 8.33333C10.2213 8.33333 10.4333 8.24554 10.5896 8.08926C10.7459 7.93297 10.8337 7.72101 10.8337 7.5V0.833333C10.8337 0.61232 10.7459 0.400358 10.5896 0.244078C10.4333 0.0877974 10.2213 0 10.0003 0C9.77931 0 9.56735 0.0877974 9.41107 0.244078C9.25479 0.400358 9.16699 0.61232 9.16699 0.833333V7.5C9.16699 7.72101 9.25479 7.93297 9.41107 8.08926C9.56735 8.24554 9.77931 8.33333 10.0003 8.33333Z\" fill=\"white\"></path></g>\r\n                                            <defs><clipPath id=\"clip0_109_791\"><rect width=\"20\" height=\"20\" fill=\"white\"></rect></clipPath></defs></svg>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(80, "a");
                builder.AddAttribute(81, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Stop(item)));
                builder.AddAttribute(82, "class", "activebots-page__actionhref flex-c");
                builder.AddMarkupContent(83, "\r\n                                        Stop\r\n                                        ");
                builder.AddMarkupContent(84, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 20 20\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><g clip-path=\"url(#clip0_109_791)\"><path d=\"M9.99959 19.9998C12.1039 19.9977 14.1435 19.2717 15.7759 17.9436C17.4082 16.6156 18.5339 14.7663 18.9639 12.7063C19.394 10.6464 19.1021 8.5012 18.1375 6.63098C17.1728 4.76075 15.594 3.27938 13.6663 2.4356C13.5659 2.39115 13.4577 2.36697 13.3479 2.36447C13.2381 2.36197 13.1289 2.38119 13.0266 2.42103C12.9243 2.46086 12.8308 2.52052 12.7516 2.59659C12.6724 2.67265 12.6091 2.76362 12.5651 2.86425C12.5212 2.96489 12.4976 3.07322 12.4957 3.183C12.4938 3.29279 12.5136 3.40188 12.5539 3.50399C12.5943 3.6061 12.6545 3.69923 12.7309 3.77802C12.8074 3.85681 12.8987 3.91971 12.9996 3.9631C14.5788 4.65232 15.8725 5.86428 16.6632 7.39519C17.4539 8.92609 17.6934 10.6826 17.3414 12.3693C16.9893 14.056 16.0673 15.57 14.7302 16.6569C13.3931 17.7437 11.7226 18.337 9.99959 18.337C8.27654 18.337 6.60603 17.7437 5.26897 16.6569C3.9319 15.57 3.00983 14.056 2.65779 12.3693C2.30576 10.6826 2.54523 8.92609 3.33594 7.39519C4.12666 5.86428 5.42039 4.65232 6.99959 3.9631C7.10046 3.91971 7.19175 3.85681 7.26823 3.77802C7.34471 3.69923 7.40487 3.6061 7.44524 3.50399C7.48561 3.40188 7.50541 3.29279 7.50348 3.183C7.50156 3.07322 7.47796 2.96489 7.43404 2.86425C7.39012 2.76362 7.32674 2.67265 7.24755 2.59659C7.16836 2.52052 7.07491 2.46086 6.97259 2.42103C6.87027 2.38119 6.76108 2.36197 6.6513 2.36447C6.54153 2.36697 6.43333 2.39115 6.33292 2.4356C4.40514 3.27938 2.82637 4.76075 1.8617 6.63098C0.897036 8.5012 0.60522 10.6464 1.03525 12.7063C1.46528 14.7663 2.59098 16.6156 4.22331 17.9436C5.85565 19.2717 7.89523 19.9977 9.99959 19.9998Z\" fill=\"white\"></path>\r\n                                                <path d=\"M10.0003 8.33333C10.2213 8.33333 10.4333 8.24554 10.5896 8.08926C10.7459 7.93297 10.8337 7.72101 10.8337 7.5V0.833333C10.8337 0.61232 10.7459 0.400358 10.5896 0.244078C10.4333 0.0877974 10.2213 0 10.0003 0C9.77931 0 9.56735 0.0877974 9.41107 0.244078C9.25479 0.400358 9.16699 0.61232 9.16699 0.833333V7.5C9.16699 7.72101 9.25479 7.93297 9.41107 8.08926C9.56735 8.24554 9.77931 8.33333 10.0003 8.33333Z\" fill=\"white\"></path></g>\r\n                                            <defs><clipPath id=\"clip0_109_791\"><rect width=\"20\" height=\"20\" fill=\"white\"></rect></clipPath></defs></svg>");
                builder.CloseElement();
            }

            builder.OpenElement(85, "a");
            // As in the table, close-all leaves _items untouched.
            builder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CloseAllClick(item)));
            builder.AddAttribute(87, "class", "activebots-page__actionhref flex-c");
            builder.AddMarkupContent(88, "\r\n                                    Close all\r\n                                    ");
            builder.AddMarkupContent(89, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M5.25 5.25L18.75 18.75\" stroke=\"white\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                                        <path d=\"M5.25 18.75L18.75 5.25\" stroke=\"white\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg>");
            builder.CloseElement();
            builder.AddMarkupContent(90, "\r\n                                ");

            builder.OpenElement(91, "a");
            builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditClick(item)));
            builder.AddAttribute(93, "class", "activebots-page__actionhref flex-c");
            builder.AddMarkupContent(94, "\r\n                                    Edit\r\n                                    ");
            builder.AddMarkupContent(95, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M11 4H4C3.46957 4 2.96086 4.21071 2.58579 4.58579C2.21071 4.96086 2 5.46957 2 6V20C2 20.5304 2.21071 21.0391 2.58579 21.4142C2.96086 21.7893 3.46957 22 4 22H18C18.5304 22 19.0391 21.7893 19.4142 21.4142C19.7893 21.0391 20 20.5304 20 20V13\" stroke=\"white\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n                                        <path d=\"M18.5 2.50023C18.8978 2.1024 19.4374 1.87891 20 1.87891C20.5626 1.87891 21.1022 2.1024 21.5 2.50023C21.8978 2.89805 22.1213 3.43762 22.1213 4.00023C22.1213 4.56284 21.8978 5.1024 21.5 5.50023L12 15.0002L8 16.0002L9 12.0002L18.5 2.50023Z\" stroke=\"white\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg>");
            builder.CloseElement();
            builder.AddMarkupContent(96, "\r\n                                ");

            builder.OpenElement(97, "a");
            builder.AddAttribute(98, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeleteClick(item)));
            builder.AddAttribute(99, "class", "activebots-page__actionhref flex-c");
            builder.AddMarkupContent(100, "\r\n                                    Delete\r\n                                    ");
            builder.AddMarkupContent(101, "<svg width=\"20\" height=\"20\" viewBox=\"0 0 20 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M16 23.25H4C3.40326 23.25 2.83097 23.0129 2.40901 22.591C1.98705 22.169 1.75 21.5967 1.75 21V6.75C1.75 6.55109 1.82902 6.36032 1.96967 6.21967C2.11032 6.07902 2.30109 6 2.5 6C2.69891 6 2.88968 6.07902 3.03033 6.21967C3.17098 6.36032 3.25 6.55109 3.25 6.75V21C3.25 21.1989 3.32902 21.3897 3.46967 21.5303C3.61032 21.671 3.80109 21.75 4 21.75H16C16.1989 21.75 16.3897 21.671 16.5303 21.5303C16.671 21.3897 16.75 21.1989 16.75 21V6.75C16.75 6.55109 16.829 6.36032 16.9697 6.21967C17.1103 6.07902 17.3011 6 17.5 6C17.6989 6 17.8897 6.07902 18.0303 6.21967C18.171 6.36032 18.25 6.55109 18.25 6.75V21C18.25 21.5967 18.0129 22.169 17.591 22.591C17.169 23.0129 16.5967 23.25 16 23.25Z\" fill=\"white\"></path>\r\n                                        <path d=\"M19 5.25H1C0.801088 5.25 0.610322 5.17098 0.46967 5.03033C0.329018 4.88968 0.25 4.69891 0.25 4.5C0.25 4.30109 0.329018 4.11032 0.46967 3.96967C0.610322 3.82902 0.801088 3.75 1 3.75H19C19.1989 3.75 19.3897 3.82902 19.5303 3.96967C19.671 4.11032 19.75 4.30109 19.75 4.5C19.75 4.69891 19.671 4.88968 19.5303 5.03033C19.3897 5.17098 19.1989 5.25 19 5.25Z\" fill=\"white\"></path>\r\n                                        <path d=\"M13 5.25C12.8011 5.25 12.6103 5.17098 12.4697 5.03033C12.329 4.88968 12.25 4.69891 12.25 4.5V2.25H7.75V4.5C7.75 4.69891 7.67098 4.88968 7.53033 5.03033C7.38968 5.17098 7.19891 5.25 7 5.25C6.80109 5.25 6.61032 5.17098 6.46967 5.03033C6.32902 4.88968 6.25 4.69891 6.25 4.5V1.5C6.25 1.30109 6.32902 1.11032 6.46967 0.96967C6.61032 0.829018 6.80109 0.75 7 0.75H13C13.1989 0.75 13.3897 0.829018 13.5303 0.96967C13.671 1.11032 13.75 1.30109 13.75 1.5V4.5C13.75 4.69891 13.671 4.88968 13.5303 5.03033C13.3897 5.17098 13.1989 5.25 13 5.25Z\" fill=\"white\"></path>\r\n                                        <path d=\"M10 19.5C9.80109 19.5 9.61032 19.421 9.46967 19.2803C9.32902 19.1397 9.25 18.9489 9.25 18.75V8.25C9.25 8.05109 9.32902 7.86032 9.46967 7.71967C9.61032 7.57902 9.80109 7.5 10 7.5C10.1989 7.5 10.3897 7.57902 10.5303 7.71967C10.671 7.86032 10.75 8.05109 10.75 8.25V18.75C10.75 18.9489 10.671 19.1397 10.5303 19.2803C10.3897 19.421 10.1989 19.5 10 19.5Z\" fill=\"white\"></path>\r\n                                        <path d=\"M13.75 18C13.5511 18 13.3603 17.921 13.2197 17.7803C13.079 17.6397 13 17.4489 13 17.25V9.75C13 9.55109 13.079 9.36032 13.2197 9.21967C13.3603 9.07902 13.5511 9 13.75 9C13.9489 9 14.1397 9.07902 14.2803 9.21967C14.421 9.36032 14.5 9.55109 14.5 9.75V17.25C14.5 17.4489 14.421 17.6397 14.2803 17.7803C14.1397 17.921 13.9489 18 13.75 18Z\" fill=\"white\"></path>\r\n                                        <path d=\"M6.25 18C6.05109 18 5.86032 17.921 5.71967 17.7803C5.57902 17.6397 5.5 17.4489 5.5 17.25V9.75C5.5 9.55109 5.57902 9.36032 5.71967 9.21967C5.86032 9.07902 6.05109 9 6.25 9C6.44891 9 6.63968 9.07902 6.78033 9.21967C6.92098 9.36032 7 9.55109 7 9.75V17.25C7 17.4489 6.92098 17.6397 6.78033 17.7803C6.63968 17.921 6.44891 18 6.25 18Z\" fill=\"white\"></path></svg>");
            builder.CloseElement();

            // Closes the action div, the Actions item and the item card, in that order.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        // Closes the mobile list, then the scroll wrapper left open after the table, then the page
        // wrapper.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs after every render. The condition checks _items, not firstRender, because the first
    /// render normally shows only the loading text, and the script is meant to run once the list
    /// markup can be in the DOM.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_items != null && !_isScriptLoaded)
        {
            // The flag is set before the await, so a render that completes while the interop call
            // is still pending does not start a second load. If the call throws, the flag stays
            // true and no retry happens.
            _isScriptLoaded = true;
            var src = $"/js/activeBot.js";
            // Passes the script path to loadJs; what is done with the path is up to the JavaScript
            // side.
            await _js.InvokeVoidAsync("loadJs", src);
        }
        
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Because this method awaits, the framework renders once at the first incomplete await, which
    /// shows the loading placeholder, and renders again when the method completes.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Two-factor gate: when it applies, the method returns before any data is fetched, so
        // _items stays null and the page keeps showing the loading text until navigation replaces
        // it.
        if (await _accountService.CheckIsNeedTwoFa())
        {
            NavigationManager.NavigateTo("/loginWith2Fa");
            return;
        }

        // The only source of the list. Start, Stop and Delete repeat this same call to resync with
        // the server after each change.
        _items = await ApiService.GetWorkItems();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Sends the stop request, then refetches so the row's IsStop flag and button reflect the
    /// server. The two awaits run in sequence; if StopBot throws, the refetch is skipped and the
    /// old list stays on screen.
    /// </summary>
    private async Task Stop(BotWorkItemRequest item)
    {
        await ApiService.StopBot(item);
        _items = await ApiService.GetWorkItems();
    }

    /// <summary>
    /// Mirror of Stop: start first, then refetch, with the same ordering and the same behaviour
    /// when the request throws.
    /// </summary>
    private async Task Start(BotWorkItemRequest item)
    {
        await ApiService.StartBot(item);
        _items = await ApiService.GetWorkItems();
    }

    /// <summary>
    /// Synchronous work wrapped in a completed Task so it fits the same callback shape as the async
    /// handlers. The item is stored in BotManagerService before NavigateTo, so anything that reads
    /// the service after navigation finds it already set. The list is not reloaded because the page
    /// is being left.
    /// </summary>
    private Task EditClick(BotWorkItemRequest item)
    {
        BotManagerService.SetBot(item);
        NavigationManager.NavigateTo("/EditBot");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Deletes, then refetches so the removed item disappears. Because rows are matched by
    /// position, the items after it shift up into the existing row elements.
    /// </summary>
    private async Task DeleteClick(BotWorkItemRequest item)
    {
        await ApiService.DeleteBotAsync(item);
        _items = await ApiService.GetWorkItems();
    }

    /// <summary>
    /// Only asks the server to close the orders tied to this item. _items is not reloaded, so the
    /// re-render that follows the callback shows the same list.
    /// </summary>
    private async Task CloseAllClick(BotWorkItemRequest item)
    {
        await ApiService.CloseAllOrdersByBot(item);
    }
}
