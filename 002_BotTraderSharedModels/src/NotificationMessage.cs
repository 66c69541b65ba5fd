/*
 * Pairs a message text with its MessageType so it can be shown as a notification.
 */
namespace BotTrader.Shared.Models
{
    public class NotificationMessage
    {
        public MessageType MessageType { get; set; }
        public string Message { get; set; }
    }
}
