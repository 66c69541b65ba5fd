namespace BotTrader.Shared.CmsModels.Referrals
{
    public class AutoLoginResponse
    {
    }
}
