/*
 * Declares the client's asynchronous calls for listing symbols and trade accounts, and for
 * managing bot work items: adding, editing, starting, stopping, deleting and closing their orders.
 * It also covers reading account info and history, running simulations, deposits, available
 * merchants and payment history.
 */
using BotTrader.Shared.BotModels;
using BotTrader.Shared.Models;
using BotTrader.Shared.BotModels.Simulation;
using BotTrader.Shared.Models.Payment;

namespace BotTrader.Client.Services;

public interface IApiService
{
    Task<List<string>> GetSymbols();
    Task<List<long>> GetTradeAccounts();
    Task<List<BotWorkItemRequest>> GetWorkItems();
    Task AddBot(BotWorkItemRequest workItemRequest);
    Task EditBot(BotWorkItemRequest workItemRequest);
    Task DeleteBotAsync(BotWorkItemRequest item);
    Task<AccountInfo> GetAccountInfo(long tradeAccountId);
    Task StartBot(BotWorkItemRequest item);
    Task StopBot(BotWorkItemRequest item);
    Task CloseAllOrdersByBot(BotWorkItemRequest item);
    Task<GetHistoryResponse> GetHistory(GetHistoryRequest historyRequest);
    Task<SimulationResult> AddSimulationBot(SimulationWorkItemRequest simulationWorkItemRequest);
    Task<string> DepositAsync(decimal amount, long accountId, int merchantId, string host);
    Task<IEnumerable<MerchantViewModel>> GetAvailableMerchantsAsync();
    /// <summary>
    /// The trade account id is a string here, while GetAccountInfo takes it as a long.
    /// </summary>
    Task<GetPaymentHistoryResponse> GetPaymentHistoryAsync(string tradeAccountId);
}
