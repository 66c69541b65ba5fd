/*
 * Exposes a setter and a getter for one current bot work item.
 */
using BotTrader.Shared.BotModels;

namespace BotTrader.Client.Services;

public interface IBotManagerService
{
    void SetBot(BotWorkItemRequest bot);
    BotWorkItemRequest GetBot();
}
