using System.Globalization;
using BotTrader.Client.Auth.Services;
using BotTrader.Shared.BotModels;
using BotTrader.Shared.BotModels.Simulation;
using BotTrader.Shared.Models;
using BotTrader.Shared.Models.Payment;

namespace BotTrader.Client.Services;

/// <summary>
/// The pages hand over an account's position in GetTradeAccounts(), not its id; it is turned back
/// into the id here, so the server only sees real ids.
/// </summary>
public class ApiService : IApiService
{
    private readonly HttpClient _http;
    private readonly ITokenManagerService _tokenManagerService;

    public ApiService(HttpClient http, ITokenManagerService tokenManagerService)
    {
        _http = http;
        _tokenManagerService = tokenManagerService;
    }

    public Task<List<string>> GetSymbols()
    {
        return Read<List<string>>(HttpMethod.Get, "api/symbols");
    }

    public Task<List<long>> GetTradeAccounts()
    {
        return Read<List<long>>(HttpMethod.Get, "api/tradeAccounts");
    }

    public Task<List<BotWorkItemRequest>> GetWorkItems()
    {
        return Read<List<BotWorkItemRequest>>(HttpMethod.Get, "api/bots");
    }

    public async Task AddBot(BotWorkItemRequest workItemRequest)
    {
        workItemRequest.TradeAccountId = await AccountIdAt(workItemRequest.TradeAccountId);
        await Send(HttpMethod.Post, "api/bots", workItemRequest);
    }

    public async Task EditBot(BotWorkItemRequest workItemRequest)
    {
        workItemRequest.TradeAccountId = await AccountIdAt(workItemRequest.TradeAccountId);
        await Send(HttpMethod.Put, "api/bots", workItemRequest);
    }

    public Task DeleteBotAsync(BotWorkItemRequest item)
    {
        return Send(HttpMethod.Post, "api/bots/delete", item);
    }

    public async Task<AccountInfo> GetAccountInfo(long tradeAccountId)
    {
        return await Read<AccountInfo>(HttpMethod.Get, $"api/tradeAccounts/{await AccountIdAt(tradeAccountId)}/info");
    }

    public Task StartBot(BotWorkItemRequest item)
    {
        return Send(HttpMethod.Post, "api/bots/start", item);
    }

    public Task StopBot(BotWorkItemRequest item)
    {
        return Send(HttpMethod.Post, "api/bots/stop", item);
    }

    public Task CloseAllOrdersByBot(BotWorkItemRequest item)
    {
        return Send(HttpMethod.Post, "api/bots/closeAll", item);
    }

    public Task<GetHistoryResponse> GetHistory(GetHistoryRequest historyRequest)
    {
        return Read<GetHistoryResponse>(HttpMethod.Post, "api/bots/history", historyRequest);
    }

    public Task<SimulationResult> AddSimulationBot(SimulationWorkItemRequest simulationWorkItemRequest)
    {
        return Read<SimulationResult>(HttpMethod.Post, "api/simulation", simulationWorkItemRequest);
    }

    /// <summary>
    /// Answers the payment page to go to, or the host's PaymentCancel page when none was given.
    /// </summary>
    public async Task<string> DepositAsync(decimal amount, long accountId, int merchantId, string host)
    {
        var tradeAccountId = await AccountIdAt(accountId);
        var response = await Read<GetPaymentUrlResponse>(HttpMethod.Post,
            $"api/payment/deposit?amount={amount.ToString(CultureInfo.InvariantCulture)}&accountId={tradeAccountId}" +
            $"&merchantId={merchantId}&host={Uri.EscapeDataString(host)}");
        return response.IsSuccess ? response.Url : host + "PaymentCancel";
    }

    public async Task<IEnumerable<MerchantViewModel>> GetAvailableMerchantsAsync()
    {
        return await Read<List<MerchantViewModel>>(HttpMethod.Get, "api/payment/merchants");
    }

    public Task<GetPaymentHistoryResponse> GetPaymentHistoryAsync(string tradeAccountId)
    {
        return Read<GetPaymentHistoryResponse>(HttpMethod.Post, "api/payment/history",
            new GetPaymentHistoryRequest { TradeAccountId = tradeAccountId });
    }

    private async Task<long> AccountIdAt(long index)
    {
        return (await GetTradeAccounts())[(int)index];
    }

    private Task Send(HttpMethod method, string uri, object body)
    {
        return _http.SendWithTokenAsync(_tokenManagerService, method, uri, body);
    }

    private Task<T> Read<T>(HttpMethod method, string uri, object? body = null)
    {
        return _http.ReadWithTokenAsync<T>(_tokenManagerService, method, uri, body);
    }
}
