using System.ComponentModel.DataAnnotations;

namespace BotTrader.Shared.BotModels
{
    /// <summary>
    /// A bot working on one trade account; Id is the key the bot actions use.
    /// </summary>
    public class BotWorkItemRequest : IValidatableObject
    {
        public Guid Id { get; set; }
        public long TradeAccountId { get; set; }
        public CandleInfo CandleInfo { get; set; } = new();
        public BotSettings BotSettings { get; set; } = new();
        public bool IsStop { get; set; }

        /// <summary>
        /// The forms validate this object only, so the settings' own rules are checked here.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            return BotSettings.Validate();
        }
    }

    public class CandleInfo
    {
        public string Symbol { get; set; }
        public TimeInterval Interval { get; set; }
    }

    public class BotSettings
    {
        public double LotMultiplicator { get; set; }
        public double RiskPercent { get; set; }

        [Range(0.01, 100)]
        public double PositionLot { get; set; }

        public bool Lot_Constant { get; set; }
        public bool Martingale { get; set; }
        public PositionsDirection PositionsDirection { get; set; }
        public double TakeProfit { get; set; }
        public double Step { get; set; }
        public int MaxTrades { get; set; }
        public double TotalEquityRisk { get; set; }
        public bool UseEquityStop { get; set; }

        public IEnumerable<ValidationResult> Validate()
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(this, new ValidationContext(this), results, true);
            return results;
        }
    }

    public enum TimeInterval
    {
        M1,
        M5,
        M15,
        M30,
        H1,
        H4,
        D1
    }

    /// <summary>
    /// Member names are shown with "_" as a space and "and" as "&amp;".
    /// </summary>
    public enum PositionsDirection
    {
        Buy_and_Sell,
        Only_Buy,
        Only_Sell
    }

    public enum OrderType
    {
        Buy,
        Sell
    }

    public class GetHistoryRequest
    {
    }

    public class GetHistoryResponse
    {
    }
}
