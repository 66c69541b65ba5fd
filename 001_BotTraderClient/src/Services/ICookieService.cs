/*
 * Sets a keyed cookie value, with optional expiry in days, for a domain.
 */
namespace BotTrader.Client.Services
{
    public interface ICookieService
    {
        Task SetCookie(string key, string value, int? expireDays, string domain);
    }
}
