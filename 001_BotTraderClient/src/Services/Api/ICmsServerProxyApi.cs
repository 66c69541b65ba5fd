/*
 * Declares the client's calls to the CMS server's client and referral endpoints; Refit turns each
 * method into an HTTP request to the path in its attribute.
 */
using BotTrader.Shared.CmsModels;
using BotTrader.Shared.CmsModels.Referrals;
using BotTrader.Shared.Models;
using Refit;

namespace BotTrader.Client.Services.Api;

public interface ICmsServerProxyApi
{
    [Post("/ClientApi/createUser")]
    Task<RegisterModelResponse> CreateUserAsync(RegisterClientRequest clientRequest);

    [Get("/ClientApi/GetOffers")]
    Task<IEnumerable<OfferModel>> GetOffersAsync(string partnerId);

    [Get("/referralApi/GetAutoLoginInfo")]
    Task<AutoLoginResponse> GetAutoLoginReferralInfo(Guid id);

    /// <summary>
    /// The id goes into the query string and the password is the request body.
    /// </summary>
    [Post("/referralApi/setpassword")]
    Task SetReferralPassword(Guid id, [Body] string password);

    [Get("/referralApi/GetToken")]
    Task<string> GetToken(Guid id);
}
