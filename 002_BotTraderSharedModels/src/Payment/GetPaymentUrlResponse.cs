/*
 * Carries a payment URL with an id, a success flag and a message.
 */
namespace BotTrader.Shared.Models.Payment;

public class GetPaymentUrlResponse
{
   public Guid Id { get; set; }
   public bool IsSuccess { get; set; }
   public string Url { get; set; }
   public string Message { get; set; }
}
