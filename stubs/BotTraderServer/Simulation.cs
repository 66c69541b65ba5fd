// Stands in for the trading service's back-test engine: a plain simulation computed from the
// request alone, with no market data.
using BotTrader.Shared.BotModels;
using BotTrader.Shared.BotModels.Simulation;

namespace BotTraderServer;

public static class Simulation
{
    /// <summary>
    /// MaxTrades positions spread evenly from From to To, each closing at TakeProfit points; the lot
    /// starts at PositionLot and is multiplied by LotMultiplicator at each step under Martingale.
    /// </summary>
    public static SimulationResult Run(SimulationWorkItemRequest request)
    {
        var settings = request.BotSettings;
        var span = (request.To - request.From) / Math.Max(settings.MaxTrades, 1);
        var lot = (decimal)settings.PositionLot;
        var positions = new List<SimulatedPositionResult>();
        for (var i = 0; i < settings.MaxTrades; i++)
        {
            var orderType = settings.PositionsDirection switch
            {
                PositionsDirection.Only_Buy => OrderType.Buy,
                PositionsDirection.Only_Sell => OrderType.Sell,
                _ => i % 2 == 0 ? OrderType.Buy : OrderType.Sell,
            };
            var direction = orderType == OrderType.Buy ? 1 : -1;
            var openPrice = 100 + (decimal)settings.Step * i;
            var profit = (decimal)settings.TakeProfit * lot;
            positions.Add(new SimulatedPositionResult
            {
                OpenTime = request.From + span * i,
                CloseTime = request.From + span * (i + 1),
                OrderType = orderType,
                OpenPrice = openPrice,
                TakeProfit = openPrice + direction * (decimal)settings.TakeProfit,
                MaxLossPrice = openPrice - direction * (decimal)settings.Step,
                RealValue = lot,
                Profit = profit,
                RealResultValueInCurrency = profit,
                RealMaxLossValueInCurrency = -(decimal)settings.Step * lot,
                Points = settings.TakeProfit,
            });
            if (settings.Martingale)
            {
                lot *= (decimal)settings.LotMultiplicator;
            }
        }

        var groups = positions.GroupBy(x => x.OrderType).Select(group => new SimulatedGroupPositionResult
        {
            Positions = group.ToList(),
            RealValue = group.Sum(x => x.RealValue),
            RealResultValueInCurrency = group.Sum(x => x.RealResultValueInCurrency),
            RealMaxLossValueInCurrency = group.Sum(x => x.RealMaxLossValueInCurrency),
            Points = group.Sum(x => x.Points),
        }).ToList();
        var result = groups.Sum(x => x.RealResultValueInCurrency);
        return new SimulationResult
        {
            StartBalance = request.Balance,
            EndBalance = request.Balance + result,
            Currency = "USD",
            GroupPositions = groups,
            RealValue = groups.Sum(x => x.RealValue),
            RealResultValueInCurrency = result,
            RealMaxLossValueInCurrency = groups.Sum(x => x.RealMaxLossValueInCurrency),
            Points = groups.Sum(x => x.Points),
        };
    }
}
