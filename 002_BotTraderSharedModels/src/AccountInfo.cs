/*
 * Holds a snapshot of a trading account's figures as plain settable properties, with the currency
 * as text and every amount as a double. An instance is built either empty and filled property by
 * property, or through the ten-argument constructor, which copies each argument into the matching
 * property.
 */
namespace BotTrader.Shared.Models
{
    public class AccountInfo
    {
        public string Currency { get; set; }

        public double Credit { get; set; }

        public double Equity { get; set; }

        public double GrossBalance { get; set; }

        public double Margin { get; set; }

        public double Balance { get; set; }

        public double FreeMargin { get; set; }

        public double MarginLevel { get; set; }

        public double Profit { get; set; }

        public double NetProfit { get; set; }
        /// <summary>
        /// The empty constructor leaves Currency null and every number at zero until each is set.
        /// </summary>
        public AccountInfo()
        {
            
        }
        public AccountInfo(
            string currency,
            double credit,
            double equity,
            double grossBalance,
            double margin,
            double balance,
            double freeMargin,
            double marginLevel,
            double profit,
            double netProfit)
        {
            Currency = currency;
            Credit = credit;
            Equity = equity;
            GrossBalance = grossBalance;
            Margin = margin;
            Balance = balance;
            FreeMargin = freeMargin;
            MarginLevel = marginLevel;
            Profit = profit;
            NetProfit = netProfit;
        }
    }
}
