/*
 * Reports whether registration succeeded, with an optional token and an error message.
 */
namespace BotTrader.Shared.Models
{
    public class RegisterModelResponse
    {
        public bool Success { get; set; }
        public string? Token { get; set; }
        public string ErrorMessage { get; set; }
    }
}
