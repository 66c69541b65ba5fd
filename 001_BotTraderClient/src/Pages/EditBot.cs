/*
 * Lets a signed-in user change the settings of an existing bot. OnInitializedAsync runs first. It
 * sends the user to the two-factor page if needed, or to the active bots list if BotManagerService
 * has no bot. Otherwise it copies the bot's trade account id into _accountId for display and
 * replaces TradeAccountId with that account's position in the fetched list. It builds the
 * EditContext last. BuildRenderTree shows a loading line until that context exists, then the
 * header, read-only statistics and an EditForm whose fields are built by region-wrapped helpers.
 * Submitting validates the form, sends the whole request and navigates away.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BotTrader.Client.Auth.Services;
using BotTrader.Client.Services;
using BotTrader.Shared.BotModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace BotTrader.Client.Pages
{
    /// <summary>
    /// Authorize lets only authenticated users reach the page, and Route maps it to the /EditBot
    /// path.
    /// </summary>
    [Authorize]
    [Route("/EditBot")]
    public class EditBot : ComponentBase
    {
        /// <summary>
        /// Raw markup passed to AddMarkupContent, so the renderer does not diff inside it. It holds
        /// the title text and a link back to the main page.
        /// </summary>
        private const string PageHeader =
            "<div class=\"page-title flex-c\"><span class=\"flex-c page-title__brd\"><svg width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M8 20H5C4.73478 20 4.48043 19.8946 4.29289 19.7071C4.10536 19.5196 4 19.2652 4 19V16C4 15.7348 3.89464 15.4804 3.70711 15.2929C3.51957 15.1054 3.26522 15 3 15C2.73478 15 2.48043 15.1054 2.29289 15.2929C2.10536 15.4804 2 15.7348 2 16V19C2 19.7956 2.31607 20.5587 2.87868 21.1213C3.44129 21.6839 4.20435 22 5 22H8C8.26522 22 8.51957 21.8946 8.70711 21.7071C8.89464 21.5196 9 21.2652 9 21C9 20.7348 8.89464 20.4804 8.70711 20.2929C8.51957 20.1054 8.26522 20 8 20ZM3 9C3.26522 9 3.51957 8.89464 3.70711 8.70711C3.89464 8.51957 4 8.26522 4 8V5C4 4.73478 4.10536 4.48043 4.29289 4.29289C4.48043 4.10536 4.73478 4 5 4H8C8.26522 4 8.51957 3.89464 8.70711 3.70711C8.89464 3.51957 9 3.26522 9 3C9 2.73478 8.89464 2.48043 8.70711 2.29289C8.51957 2.10536 8.26522 2 8 2H5C4.20435 2 3.44129 2.31607 2.87868 2.87868C2.31607 3.44129 2 4.20435 2 5V8C2 8.26522 2.10536 8.51957 2.29289 8.70711C2.48043 8.89464 2.73478 9 3 9ZM19 2H16C15.7348 2 15.4804 2.10536 15.2929 2.29289C15.1054 2.48043 15 2.73478 15 3C15 3.26522 15.1054 3.51957 15.2929 3.70711C15.4804 3.89464 15.7348 4 16 4H19C19.2652 4 19.5196 4.10536 19.7071 4.29289C19.8946 4.48043 20 4.73478 20 5V8C20 8.26522 20.1054 8.51957 20.2929 8.70711C20.4804 8.89464 20.7348 9 21 9C21.2652 9 21.5196 8.89464 21.7071 8.70711C21.8946 8.51957 22 8.26522 22 8V5C22 4.20435 21.6839 3.44129 21.1213 2.87868C20.5587 2.31607 19.7956 2 19 2ZM16 12C16 11.7348 15.8946 11.4804 15.7071 11.2929C15.5196 11.1054 15.2652 11 15 11H13V9C13 8.73478 12.8946 8.48043 12.7071 8.29289C12.5196 8.10536 12.2652 8 12 8C11.7348 8 11.4804 8.10536 11.2929 8.29289C11.1054 8.48043 11 8.73478 11 9V11H9C8.73478 11 8.48043 11.1054 8.29289 11.2929C8.10536 11.4804 8 11.7348 8 12C8 12.2652 8.10536 12.5196 8.29289 12.7071C8.48043 12.8946 8.73478 13 9 13H11V15C11 15.2652 11.1054 15.5196 11.2929 15.7071C11.4804 15.8946 11.7348 16 12 16C12.2652 16 12.5196 15.8946 12.7071 15.7071C12.8946 15.5196 13 15.2652 13 15V13H15C15.2652 13 15.5196 12.8946 15.7071 12.7071C15.8946 12.5196 16 12.2652 16 12ZM21 15C20.7348 15 20.4804 15.1054 20.2929 15.2929C20.1054 15.4804 20 15.7348 20 16V19C20 19.2652 19.8946 19.5196 19.7071 19.7071C19.5196 19.8946 19.2652 20 19 20H16C15.7348 20 15.4804 20.1054 15.2929 20.2929C15.1054 20.4804 15 20.7348 15 21C15 21.2652 15.1054 21.5196 15.2929 21.7071C15.4804 21.8946 15.7348 22 16 22H19C19.7956 22 20.5587 21.6839 21.1213 21.1213C21.6839 20.5587 22 19.7956 22 19V16C22 15.7348 21.8946 15.4804 21.7071 15.2929C21.5196 15.1054 21.2652 15 21 15Z\" fill=\"white\"></path></svg>\n" +
            "            Edit bot parameters\n" +
            "        </span>\n" +
            "        <a href=\"/\" class=\"return flex-c\"><svg width=\"24\" height=\"24\" viewBox=\"0 0 24 24\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><g opacity=\"0.5\"><path d=\"M5.25 7.5L2.25 10.5L5.25 13.5\" stroke=\"#161616\" stroke-width=\"1.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\n" +
            "                    <path d=\"M3 10.5H16.7812C19.5356 10.5 21.75 12.8123 21.75 15.5625V16.5\" stroke=\"#161616\" stroke-width=\"1.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></g></svg>\n" +
            "            Go back to the main page\n" +
            "        </a></div>\n\n    ";

        /// <summary>
        /// Shared minus button for every number field. The inline script finds the number input in
        /// the same parent element and steps it down. It then fires a change event because
        /// InputNumber updates its bound value on change, and a scripted stepDown alone does not
        /// raise one.
        /// </summary>
        private const string StepDownButton =
            "<button type=\"button\" class=\"addbotpage__polz flex-c-j\" onclick=\"this.parentNode.querySelector('input[type=number]').stepDown(); this.parentNode.querySelector('input[type=number]').dispatchEvent(new Event('change'));\"><svg width=\"10\" height=\"2\" viewBox=\"0 0 10 2\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M1.0625 1H8.9375\" stroke=\"white\" stroke-width=\"1.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg></button>";

        /// <summary>
        /// Plus counterpart of StepDownButton. It relies on the same parent-element lookup and the
        /// same dispatched change event to push the new value into the model.
        /// </summary>
        private const string StepUpButton =
            "<button type=\"button\" class=\"addbotpage__polz flex-c-j\" onclick=\"this.parentNode.querySelector('input[type=number]').stepUp(); this.parentNode.querySelector('input[type=number]').dispatchEvent(new Event('change'));\"><svg width=\"10\" height=\"10\" viewBox=\"0 0 10 10\" fill=\"none\" xmlns=\"http://www.w3.org/2000/svg\"><path d=\"M5 1.0625V8.9375\" stroke=\"white\" stroke-width=\"1.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path>\n" +
            "                            <path d=\"M1.0625 5H8.9375\" stroke=\"white\" stroke-width=\"1.5\" stroke-linecap=\"round\" stroke-linejoin=\"round\"></path></svg></button>";

        /// <summary>
        /// Filled by the component's dependency injection before OnInitializedAsync runs.
        /// </summary>
        [Inject] private IBotManagerService BotManagerService { get; set; }
        [Inject] private IAccountService AccountService { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private IApiService ApiService { get; set; }

        /// <summary>
        /// Model bound to the form. OnInitializedAsync replaces it with the bot from
        /// BotManagerService, and HandleReset replaces it with a fresh request.
        /// </summary>
        private BotWorkItemRequest _workItem2 = new BotWorkItemRequest();
        /// <summary>
        /// Stays null until OnInitializedAsync has finished preparing the model, and
        /// BuildRenderTree uses that null as its loading flag.
        /// </summary>
        private EditContext _editContext2;

        /// <summary>
        /// Keeps the real trade account id for the statistics line, because OnInitializedAsync
        /// overwrites TradeAccountId with a list index.
        /// </summary>
        private long _accountId;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // PageTitle sets the browser document title from its child content.
            builder.OpenComponent<PageTitle>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, "LanreTo")));
            builder.CloseComponent();

            // Also covers a redirect out of OnInitializedAsync, where the context is never created
            // and only the loading text renders.
            if (_editContext2 == null)
            {
                builder.AddMarkupContent(3, "<p><em>Loading...</em></p>");
                return;
            }

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "addbotpage");
            builder.AddMarkupContent(6, PageHeader);

            builder.OpenElement(7, "ul");
            builder.AddAttribute(8, "class", "statistics flex list-reset");
            // Read-only values. _accountId shows the stored id, not the index held in the form's
            // hidden input.
            RenderStatistic(builder, 9, "Trade account: ", _accountId);
            RenderStatistic(builder, 10, "Symbol: ", _workItem2.CandleInfo.Symbol);
            RenderStatistic(builder, 11, "Interval: ", _workItem2.CandleInfo.Interval);
            builder.CloseElement();

            builder.OpenComponent<EditForm>(12);
            builder.AddAttribute(13, "EditContext", _editContext2);
            // Uses OnSubmit rather than OnValidSubmit, so HandleSubmit must run validation itself.
            builder.AddAttribute(14, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            builder.AddAttribute(15, "class", "addbotpage__wrapp flex");
            // The lambda ignores its EditContext argument and returns RenderFormContent as the
            // fragment, which reads the fields directly.
            builder.AddAttribute(16, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormContent));
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void RenderFormContent(RenderTreeBuilder builder)
        {
            // DataAnnotationsValidator applies the model's data annotation attributes to the
            // current EditContext, and ValidationSummary lists the resulting messages.
            builder.OpenComponent<DataAnnotationsValidator>(0);
            builder.CloseComponent();
            builder.OpenComponent<ValidationSummary>(1);
            builder.CloseComponent();

            // The three hidden inputs carry values the user cannot edit (account index, interval,
            // symbol) through the form. Each has a binder that would write a changed value back to
            // the model.
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "hidden");
            builder.AddAttribute(4, "value", BindConverter.FormatValue(_workItem2.TradeAccountId));
            builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, (long value) => _workItem2.TradeAccountId = value, _workItem2.TradeAccountId));
            // Tells the renderer that onchange updates the DOM value, so diffing does not treat
            // that value as stale.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(6, "input");
            builder.AddAttribute(7, "type", "hidden");
            builder.AddAttribute(8, "value", BindConverter.FormatValue<TimeInterval>(_workItem2.CandleInfo.Interval));
            builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder<TimeInterval>(this, value => _workItem2.CandleInfo.Interval = value, _workItem2.CandleInfo.Interval));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(10, "input");
            builder.AddAttribute(11, "type", "hidden");
            builder.AddAttribute(12, "value", BindConverter.FormatValue(_workItem2.CandleInfo.Symbol));
            builder.AddAttribute(13, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _workItem2.CandleInfo.Symbol = value, _workItem2.CandleInfo.Symbol));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "addbotpage__items");
            // Each helper call gets its own outer sequence number because each opens a region with
            // its own numbering inside.
            RenderNumberItem(builder, 16, "Lot Multiplicator:", "0.001", _workItem2.BotSettings.LotMultiplicator,
                value => _workItem2.BotSettings.LotMultiplicator = value, () => _workItem2.BotSettings.LotMultiplicator);
            RenderNumberItem(builder, 17, "Risk Percent:", "0.1", _workItem2.BotSettings.RiskPercent,
                value => _workItem2.BotSettings.RiskPercent = value, () => _workItem2.BotSettings.RiskPercent);
            // Only Position Lot passes min and max, limiting native stepping and entry to 0.01
            // through 100.
            RenderNumberItem(builder, 18, "Position Lot:", "0.01", _workItem2.BotSettings.PositionLot,
                value => _workItem2.BotSettings.PositionLot = value, () => _workItem2.BotSettings.PositionLot, "0.01", "100");
            RenderCheckboxItem(builder, 19, "Constant Lot:", _workItem2.BotSettings.Lot_Constant,
                value => _workItem2.BotSettings.Lot_Constant = value, () => _workItem2.BotSettings.Lot_Constant);
            RenderCheckboxItem(builder, 20, "Martingale:", _workItem2.BotSettings.Martingale,
                value => _workItem2.BotSettings.Martingale = value, () => _workItem2.BotSettings.Martingale);
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "addbotpage__items");
            // The direction select goes first in the second group of settings.
            RenderPositionsSelect(builder, 23);
            RenderNumberItem(builder, 24, "Take Profit:", "0.1", _workItem2.BotSettings.TakeProfit,
                value => _workItem2.BotSettings.TakeProfit = value, () => _workItem2.BotSettings.TakeProfit);
            RenderNumberItem(builder, 25, "Step:", "0.1", _workItem2.BotSettings.Step,
                value => _workItem2.BotSettings.Step = value, () => _workItem2.BotSettings.Step);
            RenderNumberItem(builder, 26, "Max Trades:", "1", _workItem2.BotSettings.MaxTrades,
                value => _workItem2.BotSettings.MaxTrades = value, () => _workItem2.BotSettings.MaxTrades);
            RenderNumberItem(builder, 27, "Total EquityRisk:", "0.1", _workItem2.BotSettings.TotalEquityRisk,
                value => _workItem2.BotSettings.TotalEquityRisk = value, () => _workItem2.BotSettings.TotalEquityRisk);
            RenderCheckboxItem(builder, 28, "Use Equity Stop:", _workItem2.BotSettings.UseEquityStop,
                value => _workItem2.BotSettings.UseEquityStop = value, () => _workItem2.BotSettings.UseEquityStop);
            builder.CloseElement();

            builder.OpenElement(29, "span");
            builder.AddAttribute(30, "class", "addbotpage__buttons flex-c");
            builder.AddMarkupContent(31, "<button type=\"submit\" class=\"addbotpage__btn1\">Submit</button>");
            builder.OpenElement(32, "input");
            builder.AddAttribute(33, "type", "reset");
            builder.AddAttribute(34, "class", "addbotpage__btn2");
            // The native reset clears the DOM fields, while HandleReset replaces the model and
            // edit context so the re-rendered form matches.
            builder.AddAttribute(35, "onclick", EventCallback.Factory.Create(this, HandleReset));
            builder.AddAttribute(36, "value", "Clear form");
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Writes one statistics list item. value is typed object, so AddContent renders its string
        /// form, for example a long id or an enum name.
        /// </summary>
        private static void RenderStatistic(RenderTreeBuilder builder, int sequence, string label, object value)
        {
            // The region lets the fixed inner sequence numbers 0 to 5 be reused on every call
            // without clashing with the caller's numbers.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "statistics__item");
            builder.AddContent(2, label);
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "statistics__circle");
            builder.AddContent(5, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Renders a labelled InputNumber with the shared step buttons. TValue must be a numeric
        /// type InputNumber accepts, and min and max are added only when given.
        /// </summary>
        private void RenderNumberItem<TValue>(RenderTreeBuilder builder, int sequence, string label, string step, TValue value,
            Action<TValue> setValue, Expression<Func<TValue>> valueExpression, string min = null, string max = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "addbotpage__item");
            builder.AddMarkupContent(2, $"<div class=\"addbotpage__label\">{label}</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "addbotpage__input number-input flex");
            builder.OpenComponent<InputNumber<TValue>>(5);
            builder.AddAttribute(6, "step", step);
            // Skipping sequence 7 or 8 when min or max is null is allowed, since numbers only need
            // to stay stable and increasing within the region.
            if (min != null)
            {
                builder.AddAttribute(7, "min", min);
            }
            if (max != null)
            {
                builder.AddAttribute(8, "max", max);
            }
            // Value, ValueChanged and ValueExpression together match what @bind-Value generates.
            // The expression names the model field so validation messages attach to it.
            builder.AddAttribute(9, "Value", value);
            builder.AddAttribute(10, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(11, "ValueExpression", valueExpression);
            builder.CloseComponent();
            // The buttons sit in the same div as the input, which is what their parentNode query
            // depends on.
            builder.AddMarkupContent(12, StepDownButton);
            builder.AddMarkupContent(13, StepUpButton);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Same layout as RenderNumberItem, but with an InputCheckbox that a span after it can
        /// restyle.
        /// </summary>
        private void RenderCheckboxItem(RenderTreeBuilder builder, int sequence, string label, bool value,
            Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "addbotpage__item");
            builder.AddMarkupContent(2, $"<div class=\"addbotpage__label\">{label}</div>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "addbotpage__checkbox");
            builder.OpenElement(5, "label");
            builder.OpenComponent<InputCheckbox>(6);
            builder.AddAttribute(7, "class", "addbotpage__checkboxinput");
            builder.AddAttribute(8, "Value", value);
            builder.AddAttribute(9, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            builder.AddAttribute(10, "ValueExpression", valueExpression);
            builder.CloseComponent();
            // Empty span placed after the checkbox inside the label, which the stylesheet can draw
            // in place of the native box.
            builder.AddMarkupContent(11, "<span class=\"addbotpage__checkboxCustom\"></span>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderPositionsSelect(RenderTreeBuilder builder, int sequence)
        {
            // Region numbering matches the other helpers, so the caller passes only its outer
            // sequence.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "addbotpage__item");
            builder.AddMarkupContent(2, "<div class=\"addbotpage__label\">Positions:</div>");
            // The select edits BotSettings.PositionsDirection directly instead of taking delegates
            // like the number and checkbox helpers.
            builder.OpenComponent<InputSelect<PositionsDirection>>(3);
            builder.AddAttribute(4, "class", "addbotpage__select");
            builder.AddAttribute(5, "Value", _workItem2.BotSettings.PositionsDirection);
            builder.AddAttribute(6, "ValueChanged", EventCallback.Factory.Create<PositionsDirection>(this, value => _workItem2.BotSettings.PositionsDirection = value));
            builder.AddAttribute(7, "ValueExpression", (Expression<Func<PositionsDirection>>)(() => _workItem2.BotSettings.PositionsDirection));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(optionsBuilder =>
            {
                // Options are the enum member names, and InputSelect parses the chosen name back
                // into a PositionsDirection value on change.
                foreach (var item in Enum.GetNames(typeof(PositionsDirection)))
                {
                    // Repeating the same sequence numbers in each loop pass is allowed in a render
                    // fragment. Without keys, options are matched by position when the list is
                    // diffed.
                    optionsBuilder.OpenElement(9, "option");
                    optionsBuilder.AddAttribute(10, "value", item);
                    optionsBuilder.AddContent(11, item);
                    optionsBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private async Task HandleSubmit()
        {
            // Validate runs every registered validator. If any fails, the messages appear in
            // ValidationSummary and nothing is sent.
            if (_editContext2 is not null && _editContext2.Validate())
            {
                // The request goes out with TradeAccountId holding the list index set in
                // OnInitializedAsync, not the stored id.
                await ApiService.EditBot(_workItem2);
                NavigationManager.NavigateTo("/ActiveBots");
            }
        }

        private void HandleReset()
        {
            // A fresh request drops every loaded setting, and the symbol is then set to "EURUSD".
            _workItem2 = new BotWorkItemRequest();
            _workItem2.CandleInfo.Symbol = "EURUSD";
            // A new EditContext discards old validation state. _accountId is left as is, so the
            // statistics still show the account loaded at start.
            _editContext2 = new EditContext(_workItem2);
        }

        protected override async Task OnInitializedAsync()
        {
            // The two-factor check runs before any bot data is read, and a redirect leaves
            // _editContext2 null.
            if (await AccountService.CheckIsNeedTwoFa())
            {
                NavigationManager.NavigateTo("/loginWith2Fa");
                return;
            }
            // GetBot is synchronous and hands back the bot chosen elsewhere. Null means no bot was
            // selected.
            var item = BotManagerService.GetBot();
            _workItem2 = item;
            if (_workItem2 is null)
            {
                NavigationManager.NavigateTo("/ActiveBots");
                return;
            }
            // FindIndex on the result shows this is a List of account ids.
            var list = await ApiService.GetTradeAccounts();
            // The real id has to be saved before the next line replaces it.
            _accountId = _workItem2.TradeAccountId;
            // Stores the account's position, not its id. For example, with list [501, 734, 902]
            // and TradeAccountId 734, FindIndex returns 1. An id not in the list gives -1.
            _workItem2.TradeAccountId = list.FindIndex(l => l == _workItem2.TradeAccountId);

            // Created only after all fields are set, so the first full render already shows the
            // final values.
            _editContext2 = new EditContext(_workItem2);

            await base.OnInitializedAsync();
        }
    }
}
