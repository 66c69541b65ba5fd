/*
 * Carries sign-in credentials; the two-factor code is nullable, so it may be omitted.
 */
namespace BotTrader.Shared.Models
{
    public class LoginModel
    {
        public string Email { get; set; }
        public string Password { get; set; }

        public string? TwoFa { get; set; }
    }
}
