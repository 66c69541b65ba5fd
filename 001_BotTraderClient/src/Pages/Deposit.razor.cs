/*
 * Renders the authorized deposit page by building its render tree by hand. The page has a list of
 * payment methods (merchants), two copies of the deposit form for the mobile and desktop layouts,
 * and the payment history shown both as a table and as a mobile list. OnInitializedAsync first
 * checks whether two-factor login is still pending, then loads trade accounts, merchants and the
 * history for the account at tradeAccountIndex. Until both accounts and merchants are set,
 * BuildRenderTree shows only a loading line. Clicking a merchant moves the IsSelected flag, stores
 * its Id and calls a JS function, and the Deposit button posts the form values through ApiService
 * and navigates to the URL it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Components;
using BotTrader.Client.Services;
using BotTrader.Shared.Models.Payment;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace BotTrader.Client.Pages
{
    [Route("/Deposit")]
    [Authorize]
    public class Deposit : ComponentBase
    {
        /// <summary>
        /// AddMarkupContent writes this markup verbatim as one block, with no HTML encoding and no
        /// per-element diffing, so any edit must keep it well-formed HTML on its own.
        /// </summary>
        private const string HeroMarkup =
            "<div class=\"payment__hero\"><div class=\"payment__hero__heading\"><span class=\"payment__hero__title flex-c\"><svg width=\"30\" height=\"31\" viewBox=\"0 0 30 31\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M2.875 15.3125V12.6875\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M2.875 5.46875V3.5C2.875 2.05625 4.05625 0.875 5.5 0.875H26.5C27.9438 0.875 29.125 2.05625 29.125 3.5V24.5C29.125 25.9438 27.9438 27.125 26.5 27.125H5.5C4.05625 27.125 2.875 25.9438 2.875 24.5V22.5312\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M11.4031 27.125C11.4031 28.3062 10.4187 29.225 9.30312 29.225C8.1875 29.225 7.20312 28.2406 7.20312 27.125\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M25.1844 27.125C25.1844 28.3062 24.2 29.225 23.0844 29.225C21.9688 29.225 20.9844 28.2406 20.9844 27.125\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M16.6594 15.7064C17.6017 15.7064 18.3656 14.9425 18.3656 14.0002C18.3656 13.0579 17.6017 12.2939 16.6594 12.2939C15.717 12.2939 14.9531 13.0579 14.9531 14.0002C14.9531 14.9425 15.717 15.7064 16.6594 15.7064Z\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M16.6562 12.6875V10.7188\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M17.9688 14H19.9375\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M16.6562 15.3125V17.2812\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M15.3438 14H13.375\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M15.7375 13.0813L14.3594 11.7031\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M17.5781 13.0813L18.9562 11.7031\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M17.5781 14.9189L18.9562 16.2971\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M15.7375 14.9189L14.3594 16.2971\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M16.6531 20.1686C20.06 20.1686 22.8219 17.4067 22.8219 13.9998C22.8219 10.5929 20.06 7.83105 16.6531 7.83105C13.2462 7.83105 10.4844 10.5929 10.4844 13.9998C10.4844 17.4067 13.2462 20.1686 16.6531 20.1686Z\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M16.6562 8.15898V6.25586\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M6.15625 10.0625C6.15625 10.4563 5.89375 10.7188 5.5 10.7188H2.21875C1.825 10.7188 1.5625 10.4563 1.5625 10.0625V8.09375C1.5625 7.7 1.825 7.4375 2.21875 7.4375H5.5C5.89375 7.4375 6.15625 7.7 6.15625 8.09375V10.0625Z\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\r\n" +
            "                    <path d=\"M6.15625 19.9062C6.15625 20.3 5.89375 20.5625 5.5 20.5625H2.21875C1.825 20.5625 1.5625 20.3 1.5625 19.9062V17.9375C1.5625 17.5437 1.825 17.2812 2.21875 17.2812H5.5C5.89375 17.2812 6.15625 17.5437 6.15625 17.9375V19.9062Z\" stroke=\"#21B627\" stroke-width=\"1.7\" stroke-miterlimit=\"10\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg>\r\n" +
            "                Deposit\r\n" +
            "            </span>\r\n" +
            "            <span class=\"payment__hero__select_curr\">Please select available Payment Method:</span></div></div>";

        private const string HistoryHeadingMarkup =
            "<div class=\"payment__history__heading flex-c\"><span class=\"payment__history__title flex-c\"><img src=\"images/payment__history__icon.svg\" alt>\r\n" +
            "                Deposit History:\r\n" +
            "            </span>\r\n" +
            "            <button type=\"button\" class=\"payment__history__openhistory flex-c-j\"><span>Show</span>\r\n" +
            "                <svg width=\"16\" height=\"16\" viewBox=\"0 0 16 16\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><g clip-path=\"url(#clip0_254_2824)\"><path d=\"M3.99795 5.50003C4.06376 5.49965 4.12899 5.51226 4.18991 5.53714C4.25083 5.56203 4.30623 5.59869 4.35295 5.64503L7.99795 9.29503L11.643 5.64503C11.7371 5.55088 11.8648 5.49798 11.998 5.49798C12.1311 5.49798 12.2588 5.55088 12.353 5.64503C12.4471 5.73918 12.5 5.86688 12.5 6.00003C12.5 6.13318 12.4471 6.26088 12.353 6.35503L8.35295 10.355C8.30647 10.4019 8.25117 10.4391 8.19024 10.4645C8.12931 10.4899 8.06396 10.5029 7.99795 10.5029C7.93195 10.5029 7.8666 10.4899 7.80567 10.4645C7.74474 10.4391 7.68944 10.4019 7.64295 10.355L3.64295 6.35503C3.59609 6.30855 3.55889 6.25325 3.53351 6.19232C3.50812 6.13139 3.49506 6.06604 3.49506 6.00003C3.49506 5.93402 3.50812 5.86867 3.53351 5.80774C3.55889 5.74681 3.59609 5.69151 3.64295 5.64503C3.68968 5.59869 3.74508 5.56203 3.806 5.53714C3.86692 5.51226 3.93215 5.49965 3.99795 5.50003Z\" fill=\"#161616\"></path></g>\r\n" +
            "                    <defs><clipPath id=\"clip0_254_2824\"><rect width=\"16\" height=\"16\" fill=\"white\" transform=\"matrix(-1 0 0 -1 16 16)\"></rect></clipPath></defs></svg></button></div>\r\n" +
            "        ";

        /// <summary>
        /// The column order here must match the order of the td cells written per item in
        /// RenderHistory: time, currency, amount, payment system, status.
        /// </summary>
        private const string HistoryTableHeadMarkup =
            "<thead><tr><th>Time</th>\r\n" +
            "                        <th>Currency</th>\r\n" +
            "                        <th>Amount</th>\r\n" +
            "                        <th>PaymentSystem</th>\r\n" +
            "                        <th style=\"width: 120px;\">Status</th></tr></thead>\r\n" +
            "                    ";

        /// <summary>
        /// Used for the loadJs, openDesktopPaymentForm and changePaymentType calls. Each call goes
        /// through InvokeVoidAsync, so a missing JS function surfaces as an exception from that
        /// await.
        /// </summary>
        [Inject] private IJSRuntime _js { get; set; }
        [Inject] private IApiService ApiService { get; set; }
        [Inject] private IAccountService AccountService { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }

        private string iframeSrc { get; set; }
        /// <summary>
        /// Both amount inputs, mobile and desktop, bind to this one property, so an edit in either
        /// shows in the other on the next render; DepositAsync sends this value.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Filled by the reference capture in BuildRenderTree, so it stays null until the first
        /// render has run; DepositAsync relies on it being set by then.
        /// </summary>
        private PreLoader Loader { get; set; }

        private bool showForm = false;

        /// <summary>
        /// Null until OnInitializedAsync loads it, and BuildRenderTree treats null as still
        /// loading. tradeAccountIndex is a position in this list, not an account number; its
        /// default of 0 picks the first account for both the history fetch and the select.
        /// </summary>
        private List<long> tradeAccounts;
        private int tradeAccountIndex = 0;

        /// <summary>
        /// Holds a merchant Id, not a list position; it stays 0 until a merchant button is clicked.
        /// If no merchant has Id 0, SelectedMerchant is null until then.
        /// </summary>
        private int selectedMerchant = 0;

        private List<MerchantViewModel> _merchants;

        /// <summary>
        /// Stays null when the history fetch fails or has not run; RenderHistory substitutes an
        /// empty sequence in that case.
        /// </summary>
        private IEnumerable<PaymentHistoryItem> _paymentHistory;
        /// <summary>
        /// Set once the page script has been requested, so the script is loaded a single time per
        /// component instance.
        /// </summary>
        private bool _isScriptLoaded = false;

        /// <summary>
        /// Find returns null when no merchant matches selectedMerchant. The call throws if
        /// _merchants is null, so it is only reached after BuildRenderTree's loading guard.
        /// </summary>
        private MerchantViewModel SelectedMerchant => _merchants.Find(x => x.Id == selectedMerchant);

        /// <summary>
        /// Sequence numbers are fixed per call site rather than counted at run time, which lets
        /// Blazor's diff match frames between renders. Loops reuse the same numbers on every pass,
        /// and the shared helpers wrap theirs in regions.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "Contoso Trading")));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.OpenComponent<PreLoader>(4);
            // Stores the rendered PreLoader instance in Loader once the renderer creates it, so
            // DepositAsync can call ShowPreloaderAsync on it.
            builder.AddComponentReferenceCapture(5, value => Loader = (PreLoader)value);
            builder.CloseComponent();

            // Both lists must be loaded before any later helper runs, because the merchant list,
            // SelectedMerchant and the account options all dereference them.
            if (tradeAccounts == null || _merchants == null)
            {
                builder.AddMarkupContent(6, "<p>Loading...</p>");
                return;
            }

            builder.AddMarkupContent(7, HeroMarkup);
            // The order of these calls fixes the page layout: merchants, mobile form, desktop
            // form, then history. Both forms are always emitted, and only styling or script
            // decides which one is visible.
            RenderMerchantList(builder);
            RenderMobileForm(builder);
            RenderDesktopForm(builder);
            RenderHistory(builder);
        }

        /// <summary>
        /// Writes one li per merchant, reusing sequence numbers 12–33 on every pass. No keys are
        /// set, so the diff pairs items by position; reordering _merchants between renders updates
        /// items in place rather than moving them.
        /// </summary>
        private void RenderMerchantList(RenderTreeBuilder builder)
        {
            builder.OpenElement(10, "ul");
            builder.AddAttribute(11, "class", "payment__pslist list-reset flex-c");

            foreach (var merchant in _merchants)
            {
                builder.OpenElement(12, "li");
                builder.AddAttribute(13, "class", "payment__pslist__item flex-c-j");

                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "payment__pslist__heading flex-c-j");
                builder.OpenElement(16, "span");
                builder.AddAttribute(17, "class", "payment__pslist__icon");
                builder.OpenElement(18, "img");
                // A null image name concatenates as an empty string, giving the plain "images/"
                // path rather than throwing.
                builder.AddAttribute(19, "src", "images/" + merchant.PaymentSystemImage);
                builder.AddAttribute(20, "alt");
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(21, "\r\n                    ");
                builder.OpenElement(22, "div");
                builder.AddAttribute(23, "class", "payment__pslist__currency flex-c");
                builder.OpenElement(24, "img");
                builder.AddAttribute(25, "src", "images/" + merchant.CurrencyImage);
                builder.AddAttribute(26, "alt");
                builder.CloseElement();
                builder.AddMarkupContent(27, "\r\n                        ");
                builder.AddContent(28, merchant.Currency);
                builder.CloseElement();
                builder.CloseElement();

                // Only the merchant flagged by ShowDepositForm gets the active class; after a
                // click, the re-render that follows the event swaps both the class and the label.
                var buttonClass = merchant.IsSelected
                    ? "payment__pslist__button payment__pslist__button_active"
                    : "payment__pslist__button";

                builder.OpenElement(29, "button");
                builder.AddAttribute(30, "type", "button");
                builder.AddAttribute(31, "class", buttonClass);
                // The foreach variable is a fresh copy per pass, so each lambda captures its own
                // merchant and passes that merchant's Id rather than the last one's.
                builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDepositForm(merchant.Id)));
                builder.AddContent(33, merchant.IsSelected ? "Selected" : "Select");
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Describes the currently selected merchant. The null-conditional reads are needed because
        /// SelectedMerchant is null before any click when no merchant has Id 0; AddContent of null
        /// writes nothing, so the block renders with empty text instead of throwing.
        /// </summary>
        private void RenderMobileForm(RenderTreeBuilder builder)
        {
            var merchant = SelectedMerchant;

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "payment__pslist__form_mob");

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "payment__pslist__item flex-c-j");
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "payment__pslist__heading flex-c-j");
            builder.OpenElement(46, "span");
            builder.AddAttribute(47, "class", "payment__pslist__icon");
            builder.OpenElement(48, "img");
            builder.AddAttribute(49, "src", "images/" + merchant?.PaymentSystemImage);
            builder.AddAttribute(50, "alt");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(51, "\r\n                ");
            builder.OpenElement(52, "div");
            builder.AddAttribute(53, "class", "payment__pslist__currency flex-c");
            builder.OpenElement(54, "img");
            builder.AddAttribute(55, "src", "images/" + merchant?.CurrencyImage);
            builder.AddAttribute(56, "alt");
            builder.CloseElement();
            builder.AddMarkupContent(57, "\r\n                    ");
            builder.AddContent(58, merchant?.Currency);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(59, "\r\n            ");
            builder.AddMarkupContent(60, "<span class=\"payment__pslist__selectok flex-c\">\r\n                Selected\r\n                <img src=\"images/payment__pslist__selectok.svg\" alt></span>");
            builder.CloseElement();

            builder.AddMarkupContent(61, "\r\n\r\n        ");

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "payment__pslist__form__wrapp flex-c");

            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "payment__pslist__form__infops flex-c-j");
            builder.AddContent(66, merchant?.PaymentName);
            builder.AddMarkupContent(67, "\r\n                ");
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "payment__pslist__currency flex-c");
            builder.OpenElement(70, "img");
            builder.AddAttribute(71, "src", "images/" + merchant?.CurrencyImage);
            builder.AddAttribute(72, "alt");
            builder.CloseElement();
            builder.AddMarkupContent(73, "\r\n                    ");
            builder.AddContent(74, merchant?.Currency);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(75, "\r\n            ");
            builder.OpenElement(76, "div");
            builder.AddAttribute(77, "class", "payment__pslist__form__item flex-c");
            builder.AddMarkupContent(78, "<span class=\"payment__pslist__form__title\">Trading Account ID:</span>\r\n                ");
            // Sequence 79 becomes a region boundary, so the select's internal numbers 0–8 do not
            // clash with the same helper's output in the desktop form at 107.
            RenderTradeAccountSelect(builder, 79);
            builder.CloseElement();

            builder.AddMarkupContent(80, "\r\n            ");
            builder.OpenElement(81, "div");
            builder.AddAttribute(82, "class", "payment__pslist__form__item flex-c");
            builder.AddMarkupContent(83, "<span class=\"payment__pslist__form__title\">Сумма:</span>\r\n                ");
            RenderAmountInput(builder, 84);
            builder.CloseElement();

            builder.AddMarkupContent(85, "\r\n            ");
            RenderDepositButton(builder, 86);

            builder.AddMarkupContent(87, "\r\n            ");
            builder.OpenElement(88, "div");
            builder.AddAttribute(89, "class", "payment__pslist__form__back");
            builder.OpenElement(90, "button");
            builder.AddAttribute(91, "class", "payment__pslist__form__back__btn flex-c-j");
            // The back button only calls the changePaymentType JS function; it changes no
            // component state, so the selected merchant and the entered values stay as they were.
            builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangeMobileDepositForm));
            builder.AddMarkupContent(93, "<img src=\"images/payment__pslist__form__back.svg\" alt>\r\n                    Select another Payment Method\r\n                ");
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Holds only the account select, the amount input and the Deposit button, with no merchant
        /// header. It is built from the same helpers as the mobile form under different region
        /// sequence numbers.
        /// </summary>
        private void RenderDesktopForm(RenderTreeBuilder builder)
        {
            builder.OpenElement(100, "div");
            builder.AddAttribute(101, "class", "payment__pslist__form");
            builder.OpenElement(102, "div");
            builder.AddAttribute(103, "class", "payment__pslist__form__wrapp flex-c");

            builder.OpenElement(104, "div");
            builder.AddAttribute(105, "class", "payment__pslist__form__item flex-c");
            builder.AddMarkupContent(106, "<span class=\"payment__pslist__form__title\">Trading Account ID:</span>\r\n\r\n                ");
            // Both forms render a select bound to tradeAccountIndex, so a choice made in one is
            // reflected in the other after the re-render.
            RenderTradeAccountSelect(builder, 107);
            builder.CloseElement();

            builder.AddMarkupContent(108, "\r\n            ");
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "payment__pslist__form__item flex-c");
            builder.AddMarkupContent(111, "<span class=\"payment__pslist__form__title\">Amount:</span>\r\n                ");
            RenderAmountInput(builder, 112);
            builder.CloseElement();

            builder.AddMarkupContent(113, "\r\n            ");
            RenderDepositButton(builder, 114);

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Builds an InputSelect whose option values are list positions and whose labels are the
        /// account numbers. For example, accounts [1001, 2002] give options 0→"1001" and 1→"2002",
        /// and picking the second sets tradeAccountIndex to 1.
        /// </summary>
        private void RenderTradeAccountSelect(RenderTreeBuilder builder, int sequence)
        {
            // The region resets sequence numbering for its children, so this helper can be called
            // from two places with different sequence arguments without colliding frames.
            builder.OpenRegion(sequence);
            builder.OpenComponent<InputSelect<int>>(0);
            builder.AddAttribute(1, "class", "payment__pslist__form__input");
            builder.AddAttribute(2, "Value", tradeAccountIndex);
            // Value, ValueChanged and ValueExpression together form the two-way binding. InputBase
            // takes the expression to identify the bound field, and the callback writes the chosen
            // index back.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => tradeAccountIndex = value));
            builder.AddAttribute(4, "ValueExpression", (Expression<Func<int>>)(() => tradeAccountIndex));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(options =>
            {
                // Reads tradeAccounts at the time the child content renders. An empty list gives a
                // select with no options while the index stays at 0.
                for (var index = 0; index < tradeAccounts.Count; index++)
                {
                    options.OpenElement(6, "option");
                    options.AddAttribute(7, "value", index);
                    options.AddContent(8, tradeAccounts[index]);
                    options.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Writes a text input bound to Amount. The value is formatted and parsed with the current
        /// culture because culture is null, so the decimal separator typed must match that culture.
        /// </summary>
        private void RenderAmountInput(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "input");
            builder.AddAttribute(1, "type", "text");
            builder.AddAttribute(2, "class", "payment__pslist__form__input");
            builder.AddAttribute(3, "value", BindConverter.FormatValue(Amount, culture: null));
            // The binder parses the input text to decimal on the change event, not on every
            // keystroke, so Amount updates only when the field loses focus or Enter is pressed.
            builder.AddAttribute(4, "onchange", EventCallback.Factory.CreateBinder(this, (decimal value) => Amount = value, Amount, culture: null));
            // Tells the renderer that onchange updates the value attribute, so the diff keeps the
            // DOM value and the tree value in step rather than reverting what the user typed.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Both forms share this button and its handler. A click runs DepositAsync with whatever
        /// Amount, tradeAccountIndex and selectedMerchant hold at that moment.
        /// </summary>
        private void RenderDepositButton(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "class", "payment__pslist__form__btn");
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DepositAsync));
            builder.AddContent(3, "Deposit");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders the same history twice, once as a table and once as stacked blocks for the
        /// mobile layout, both from one sequence. A null history yields the heading and an empty
        /// table and list.
        /// </summary>
        private void RenderHistory(RenderTreeBuilder builder)
        {
            var history = _paymentHistory ?? Enumerable.Empty<PaymentHistoryItem>();

            builder.OpenElement(120, "div");
            builder.AddAttribute(121, "class", "payment__history");
            builder.AddMarkupContent(122, HistoryHeadingMarkup);
            builder.OpenElement(123, "div");
            builder.AddAttribute(124, "class", "payment__history__body");

            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", "table-scroll payment__pc");
            builder.OpenElement(127, "table");
            builder.AddAttribute(128, "class", "payment__history__table");
            builder.AddMarkupContent(129, HistoryTableHeadMarkup);
            builder.OpenElement(130, "tbody");

            // Each row reuses sequence numbers 131–148, so rows are matched by position between
            // renders, in the same way as the merchant list.
            foreach (var item in history)
            {
                builder.OpenElement(131, "tr");
                builder.OpenElement(132, "td");
                // The "G" format uses the current culture's short date plus long time pattern, so
                // the text varies with the culture.
                builder.AddContent(133, item.CreationTime.ToString("G"));
                builder.CloseElement();
                builder.AddMarkupContent(134, "\r\n                            ");
                builder.OpenElement(135, "td");
                builder.AddAttribute(136, "class", "payment__history__table__blue");
                // The cast selects the object overload of AddContent, which writes the value's
                // ToString text.
                builder.AddContent(137, (object)item.Currency);
                builder.CloseElement();
                builder.AddMarkupContent(138, "\r\n                            ");
                builder.OpenElement(139, "td");
                builder.AddAttribute(140, "class", "payment__history__table__blue");
                builder.AddContent(141, (object)item.Amount);
                builder.CloseElement();
                builder.AddMarkupContent(142, "\r\n\r\n                            ");
                builder.OpenElement(143, "td");
                builder.AddAttribute(144, "class", "payment__history__table__blue");
                builder.AddContent(145, item.PaymentTypeDisplayName);
                builder.CloseElement();
                builder.AddMarkupContent(146, "\r\n\r\n                            ");
                builder.OpenElement(147, "td");
                // The status cell is filled by RenderStatus under its own region at 148, so the
                // span numbers inside do not clash with this row's numbers.
                RenderStatus(builder, 148, item.Status);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(149, "\r\n\r\n\r\n            ");
            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "payment__mobile");

            // Enumerates the history a second time for the mobile blocks; the loop writes the same
            // five fields with labels instead of table cells.
            foreach (var item in history)
            {
                builder.OpenElement(152, "div");
                builder.AddAttribute(153, "class", "payment__mobile__items");

                builder.OpenElement(154, "div");
                builder.AddAttribute(155, "class", "payment__mobile__item flex-c");
                builder.AddMarkupContent(156, "<span class=\"payment__mobile__name\">Time:</span>\r\n                            ");
                builder.OpenElement(157, "span");
                builder.AddAttribute(158, "class", "payment__mobile__value");
                builder.AddContent(159, item.CreationTime.ToString("G"));
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(160, "\r\n                        ");
                builder.OpenElement(161, "div");
                builder.AddAttribute(162, "class", "payment__mobile__item flex-c");
                builder.AddMarkupContent(163, "<span class=\"payment__mobile__name\">Currency:</span>\r\n                            ");
                builder.OpenElement(164, "span");
                builder.AddAttribute(165, "class", "payment__mobile__value payment__mobile__value_blue");
                builder.AddContent(166, (object)item.Currency);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(167, "\r\n                        ");
                builder.OpenElement(168, "div");
                builder.AddAttribute(169, "class", "payment__mobile__item flex-c");
                builder.AddMarkupContent(170, "<span class=\"payment__mobile__name\">Amount:</span>\r\n                            ");
                builder.OpenElement(171, "span");
                builder.AddAttribute(172, "class", "payment__mobile__value payment__mobile__value_blue");
                builder.AddContent(173, (object)item.Amount);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(174, "\r\n                        ");
                builder.OpenElement(175, "div");
                builder.AddAttribute(176, "class", "payment__mobile__item flex-c");
                builder.AddMarkupContent(177, "<span class=\"payment__mobile__name\">PaymentSystem:</span>\r\n                            ");
                builder.OpenElement(178, "span");
                builder.AddAttribute(179, "class", "payment__mobile__value payment__mobile__value_blue");
                builder.AddContent(180, item.PaymentTypeDisplayName);
                builder.CloseElement();
                builder.CloseElement();

                builder.AddMarkupContent(181, "\r\n                        ");
                builder.OpenElement(182, "div");
                builder.AddAttribute(183, "class", "payment__mobile__item flex-c");
                builder.AddMarkupContent(184, "<span class=\"payment__mobile__name\">Status:</span>\r\n                            ");
                builder.OpenElement(185, "span");
                builder.AddAttribute(186, "class", "payment__mobile__value");
                RenderStatus(builder, 187, item.Status);
                builder.CloseElement();
                builder.CloseElement();

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Marks only Completed statuses with the green class; every other value gets the plain
        /// class. Being static and region-based, it is called from both the table and the mobile
        /// list with different sequence arguments.
        /// </summary>
        private static void RenderStatus(RenderTreeBuilder builder, int sequence, Status status)
        {
            var cssClass = status == Status.Completed
                ? "payment__history__table__status payment__history__table__status_green flex-c-j"
                : "payment__history__table__status flex-c-j";

            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", cssClass);
            // The enum is written through its ToString, so the visible text is the member name.
            builder.AddContent(2, status);
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Runs the 2FA check before any data load. Blazor renders once when this method first
        /// yields and again when it completes, so the loading line shows in between.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // When 2FA is still required, the method navigates away and returns with both lists
            // still null, so the page keeps showing only the loading line.
            if (await AccountService.CheckIsNeedTwoFa().ConfigureAwait(false))
            {
                NavigationManager.NavigateTo("/loginWith2Fa", false, false);
                return;
            }

            tradeAccounts = await ApiService.GetTradeAccounts().ConfigureAwait(false);

            var availableMerchants = await ApiService.GetAvailableMerchantsAsync().ConfigureAwait(false);
            // Materializing into a List enables Find and ForEach, and keeps the same merchant
            // objects across renders so their IsSelected flags persist.
            _merchants = availableMerchants.ToList();

            // At this point tradeAccountIndex is still 0, so the history loaded is that of the
            // first account in the list.
            await GetHistory(tradeAccounts).ConfigureAwait(false);
            await base.OnInitializedAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the page's JS file through the loadJs function, and only once.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // The first render is skipped, so loading starts on the next render. Because the flag
            // is set before the await, a render during the JS call does not request the script
            // again.
            if (!_isScriptLoaded && !firstRender)
            {
                _isScriptLoaded = true;
                var script = "/js/depositPage.js";
                await _js.InvokeVoidAsync("loadJs", script).ConfigureAwait(false);
            }

            await base.OnAfterRenderAsync(firstRender).ConfigureAwait(false);
        }

        /// <summary>
        /// Shows the preloader, asks ApiService for a redirect URL with the form's current values
        /// and the app's base URI, then navigates to that URL. If the API call throws, navigation
        /// does not happen and the preloader is left as it was.
        /// </summary>
        private async Task DepositAsync()
        {
            await Loader.ShowPreloaderAsync().ConfigureAwait(false);
            var redirectUrl = await ApiService.DepositAsync(Amount, tradeAccountIndex, selectedMerchant, NavigationManager.BaseUri).ConfigureAwait(false);
            // A URL outside the app's base URI makes NavigationManager perform a full page load
            // instead of client-side routing.
            NavigationManager.NavigateTo(redirectUrl, false, false);
        }

        /// <summary>
        /// The local variable shadows the field of the same name, which is why the field is written
        /// through this. After the handler finishes, the EventCallback triggers a re-render that
        /// updates both the button labels and the mobile form header.
        /// </summary>
        private async Task ShowDepositForm(int merchantId)
        {
            var selectedMerchant = _merchants.Find(x => x.Id == merchantId);
            // Clearing every flag before setting one keeps at most one merchant marked as
            // selected.
            _merchants.ForEach(x => x.IsSelected = false);

            if (selectedMerchant is not null)
            {
                selectedMerchant.IsSelected = true;
            }

            // The Id is stored even when no merchant matches it, in which case SelectedMerchant
            // returns null and the mobile header renders empty.
            this.selectedMerchant = merchantId;
            await _js.InvokeVoidAsync("openDesktopPaymentForm").ConfigureAwait(false);
        }

        private async Task ChangeMobileDepositForm()
        {
            await _js.InvokeVoidAsync("changePaymentType").ConfigureAwait(false);
        }

        /// <summary>
        /// Fetches the history for the account at tradeAccountIndex and stores its items. Any
        /// exception is written to the console and swallowed, leaving _paymentHistory unchanged;
        /// for example, an empty account list throws ArgumentOutOfRangeException, so the history
        /// renders empty.
        /// </summary>
        private async Task GetHistory(List<long> accounts)
        {
            try
            {
                // The account number, not its index, is sent to the API, converted to its decimal
                // string form.
                var result = await ApiService.GetPaymentHistoryAsync(accounts[tradeAccountIndex].ToString()).ConfigureAwait(false);
                _paymentHistory = result.PaymentHistoryItems;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }
}
