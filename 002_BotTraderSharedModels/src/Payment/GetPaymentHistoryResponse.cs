/*
 * Returns payment history as a sequence of items, each with a currency, a decimal amount, a
 * status, a creation time and a payment type.
 */
namespace BotTrader.Shared.Models.Payment
{
    public class GetPaymentHistoryResponse 
    {
        public IEnumerable<PaymentHistoryItem> PaymentHistoryItems { get; set; }
    }

    public class PaymentHistoryItem
    {
        public Currency Currency { get; set; }
        public decimal Amount { get; set; }
        public Status Status { get; set; }
        public DateTimeOffset CreationTime { get; set; }
        public PaymentType PaymentType { get; set; }

        /// <summary>
        /// This name is computed on each read from PaymentType's Description attribute, and falls
        /// back to the enum member name when there is none.
        /// </summary>
        public string PaymentTypeDisplayName
        {
            get
            {
                return PaymentType.GetName();
            }
        }
    }
}
