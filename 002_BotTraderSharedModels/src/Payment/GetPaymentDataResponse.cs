/*
 * Wraps card payment details with an id, a success flag and a message.
 */
namespace BotTrader.Shared.Models.Payment;

public class GetPaymentDataResponse
{
   public Guid Id { get; set; }
   public bool IsSuccess { get; set; }
   public CardInfoViewModel Data { get; set; }
   public string Message { get; set; }
}
