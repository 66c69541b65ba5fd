/*
 * Reports a success flag, an untyped result object and a message.
 */
namespace BotTrader.Shared.Models.Payment;

public class PaymentResponsePrepare
{
    public bool IsSuccess { get; set; }
    public object Result { get; set; }
    public string Message { get; set; }
}
