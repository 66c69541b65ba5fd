/*
 * Describes a merchant for display: its id, names, two image strings, its currency as text, and
 * whether it is selected.
 */
namespace BotTrader.Shared.Models.Payment
{
    public class MerchantViewModel
    {
        public int Id { get;set; }
        public string Name { get; set; }
        public string PaymentSystemImage { get; set; }
        public string CurrencyImage { get; set; }
        public bool IsSelected { get; set; }
        public string Currency { get; set; }

        public string PaymentName { get; set; }        
    }
}
