using System.ComponentModel.DataAnnotations;

namespace BotTrader.Shared.BotModels.Simulation
{
    /// <summary>
    /// A bot run over past candles from From to To, starting with Balance.
    /// </summary>
    public class SimulationWorkItemRequest : IValidatableObject
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public CandleInfo CandleInfo { get; set; } = new();
        public decimal Balance { get; set; }
        public BotSettings BotSettings { get; set; } = new();

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            return BotSettings.Validate();
        }
    }

    public class SimulationResult
    {
        public decimal StartBalance { get; set; }
        public decimal EndBalance { get; set; }
        public string Currency { get; set; }
        public decimal RealValue { get; set; }
        public decimal RealResultValueInCurrency { get; set; }
        public decimal RealMaxLossValueInCurrency { get; set; }
        public double Points { get; set; }
        public List<SimulatedGroupPositionResult> GroupPositions { get; set; } = new();
    }

    public class SimulatedGroupPositionResult
    {
        public decimal RealValue { get; set; }
        public decimal RealResultValueInCurrency { get; set; }
        public decimal RealMaxLossValueInCurrency { get; set; }
        public double Points { get; set; }
        public List<SimulatedPositionResult> Positions { get; set; } = new();
    }

    public class SimulatedPositionResult
    {
        public DateTime OpenTime { get; set; }
        public DateTime CloseTime { get; set; }
        public OrderType OrderType { get; set; }
        public decimal OpenPrice { get; set; }
        public decimal TakeProfit { get; set; }
        public decimal MaxLossPrice { get; set; }
        public decimal RealValue { get; set; }
        public decimal Profit { get; set; }
        public decimal RealResultValueInCurrency { get; set; }
        public decimal RealMaxLossValueInCurrency { get; set; }
        public double Points { get; set; }
    }
}
