/*
 * Selects the payment history for a trade account, limited to a set of merchant ids.
 */
namespace BotTrader.Shared.Models.Payment
{
    public class GetPaymentHistoryRequest
    {
        public IEnumerable<int> MerchantIds { get; set; }


        public string TradeAccountId { get; set; }
    }
}
