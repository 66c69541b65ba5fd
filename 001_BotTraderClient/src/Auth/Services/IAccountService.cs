/*
 * Declares the client's asynchronous login, logout and session check operations, plus two-factor
 * authentication setup and sign-in.
 */
using BotTrader.Shared.Models;

namespace BotTrader.Client.Auth.Services;

public interface IAccountService
{
    Task<bool> LoginAsync(LoginModel model);
    Task<bool> LoginWith2FaAsync(Enable2FaRequest request);
    Task<bool> LogoutAsync();
    Task CheckLogin();
    Task<bool> CheckIsNeedTwoFa();
    Task<bool> CheckIsTwoFaEnabled();
    Task<Enable2FaResponse> GetEnable2Fa();
    Task<bool> SetEnable2Fa(Enable2FaRequest request);
}
