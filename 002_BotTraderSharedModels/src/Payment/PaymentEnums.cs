using System.ComponentModel;

namespace BotTrader.Shared.Models.Payment
{
    public enum Currency
    {
        USD,
        EUR
    }

    public enum Status
    {
        Pending,
        Completed,
        Declined
    }

    /// <summary>
    /// A value with a Description is shown by that text (see PaymentTypeExtension.GetName).
    /// </summary>
    public enum PaymentType
    {
        [Description("Bank card")]
        BankCard,
        [Description("Crypto wallet")]
        Crypto,
        BankTransfer
    }

    public enum TransactionType
    {
        Payment,
        Withdrawal,
        Instant
    }
}
