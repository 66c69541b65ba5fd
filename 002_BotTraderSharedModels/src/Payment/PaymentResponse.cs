namespace BotTrader.Shared.Models.Payment;

/// <summary>
/// Payment result reported by the merchant; its Signature is to be checked before the status is
/// acted on.
/// </summary>
public class PaymentResponse
{
    /// <summary>
    /// MTS GATE payment order id
    /// </summary>
    public string OrderId { get; set; }

    /// <summary>
    /// MT5 account id
    /// </summary>
    public string AccountId { get; set; }

    /// <summary>
    /// Merchant payment order id
    /// </summary>
    public string MerchantOrderId { get; set; }

    /// <summary>
    /// Payment / Withdrawal / Instant
    /// </summary>
    public TransactionType TransactionType { get; set; }

    /// <summary>
    /// Pending / Success / Decline
    /// </summary>
    public Status TransactionStatus { get; set; }
    
    public decimal Amount { get; set; }

    public Currency Currency { get; set; }

    /// <summary>
    /// Typed as object, so its JSON shape is not fixed.
    /// </summary>
    public object DeclineReasonText { get; set; }

    /// <summary>
    /// sha256 (AccountId + Amount + Currency + CurrencySign + NotificationSign)
    /// </summary>
    public string Signature { get; set; }
}
