/*
 * Describes a card payment: bank, card, holder name, amount, payment id, two currency fields and
 * the creation time with its UTC offset.
 */
namespace BotTrader.Shared.Models.Payment;

public class CardInfoViewModel
{
   public string Bank { get; set; }
   public double Amount { get; set; }
   public string FullName { get; set; }
   public long PaymentId { get; set; }
   public string BankCard { get; set; }
   public Currency MerchantCurrency { get; set; }
   public Currency RequestMerchantCurrency { get; set; }
   public DateTimeOffset CreatedTime { get; set; }
}
