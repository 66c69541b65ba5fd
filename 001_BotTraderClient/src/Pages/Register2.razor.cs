/*
 * Code-behind for a registration page. Initialization stops the notification service, loads offers
 * from the CMS proxy and binds an EditContext to one shared registration request. Picking an offer
 * copies its custom field names and id into that request. Submitting validates the request and,
 * only if it is valid, sends it to create the user, navigating to the root on success.
 */
using System.ComponentModel.DataAnnotations;
using BotTrader.Client.Services;
using BotTrader.Client.Services.Api;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using BotTrader.Shared.CmsModels;
using BotTrader.Shared.Models;

namespace BotTrader.Client.Pages;

public partial class Register2
{
    [Inject] private ICmsServerProxyApi CmsServerProxyApi { get; set; }
    [Inject] private NavigationManager NavigationManager    { get; set; }
    [Inject] private INotificationService NotificationService  { get; set; }
    
    private RegisterClientRequest _registerClientRequest = new RegisterClientRequest();
    
    private bool IsRegisterError;
    public string Email { get; set; }
    public string Password { get; set; }

    EditContext? _editContext;

    IEnumerable<OfferModel> Offers { get; set; }

    OfferModel SelectedOffer { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await NotificationService.StopAsync().ConfigureAwait(false);

        IEnumerable<OfferModel> offers = await CmsServerProxyApi.GetOffersAsync("YOUR_CMS_COMPANY_ID").ConfigureAwait(false);
        Offers = offers;
        // The context wraps the same request instance that SelectOffer fills and RegisterAsync
        // sends, so validation covers the chosen offer's data.
        _editContext = new EditContext(_registerClientRequest);
        await base.OnInitializedAsync().ConfigureAwait(false);
    }

    private async Task HandleSubmit()
    {
        // Submission does nothing when the context isn't built yet or validation fails.
        if (_editContext != null && _editContext.Validate())
        {
            await RegisterAsync().ConfigureAwait(false);
        }
    }
    
    private async Task RegisterAsync()
            {
                RegisterModelResponse response = await CmsServerProxyApi.CreateUserAsync(_registerClientRequest).ConfigureAwait(false);
    
                // On a failed response the flag is set and the user stays on this page.
                IsRegisterError = !response.Success;
                if (!IsRegisterError)
                {
                    NavigationManager.NavigateTo("/" ,false, false);
                }
            }

    private Task SelectOffer(OfferModel offer)
    {
        // One request entry is built per custom info, carrying only its name.
        IEnumerable<CustomRegisterDataRequest> requests = offer.CustomRegisterInfos.Select(x => new CustomRegisterDataRequest(x.Name));
        _registerClientRequest.CustomRegisterData.AddRange(requests);
        _registerClientRequest.OfferId = offer.OfferId;
        SelectedOffer = offer;

        return Task.CompletedTask;
    }
    
}
