namespace BotTrader.Shared.Models
{
    /// <summary>
    /// How a notification is presented to the user.
    /// </summary>
    public enum MessageType
    {
        Info,
        Success,
        Warning,
        Error
    }
}
