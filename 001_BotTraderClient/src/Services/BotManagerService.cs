using BotTrader.Shared.BotModels;

namespace BotTrader.Client.Services;

/// <summary>
/// Holds the bot that ActiveBots hands to EditBot.
/// </summary>
public class BotManagerService : IBotManagerService
{
    private BotWorkItemRequest _bot;

    public void SetBot(BotWorkItemRequest bot)
    {
        _bot = bot;
    }

    public BotWorkItemRequest GetBot()
    {
        return _bot;
    }
}
