/*
 * Carries a token for turning on two-factor sign-in, and a QR image and a manual setup code for
 * completing it.
 */
namespace BotTrader.Shared.Models
{
    public class Enable2FaRequest
    {
        public string Token { get; set; }
    }
    public class Enable2FaResponse
    {
        public string QrCodeImageBase64 { get; set; }
        public string ManualSetupCode { get; set; }
    }
}
