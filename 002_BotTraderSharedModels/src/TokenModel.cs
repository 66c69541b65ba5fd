/*
 * Holds a token and a refresh token as a pair.
 */
namespace BotTrader.Shared.Models
{
    public class TokenModel
    {
        public string Token { get; set; }
        public string RefreshToken { get; set; }
    }
}
