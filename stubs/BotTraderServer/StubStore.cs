// Stands in for the trading service's servers: the in-memory data the stub answers from, filled
// from its own seed at start.
using System.Collections.Concurrent;
using BotTrader.Shared.BotModels;
using BotTrader.Shared.CmsModels;
using BotTrader.Shared.Models;
using BotTrader.Shared.Models.Payment;

namespace BotTraderServer;

public class StubUser
{
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string? TwoFaSecret { get; set; }
    public string? PendingTwoFaSecret { get; set; }
    public List<long> TradeAccountIds { get; } = new();
    public List<BotWorkItemRequest> Bots { get; } = new();
}

public class StubSession
{
    public required StubUser User { get; init; }
    public bool PassedTwoFa { get; set; }
    public bool NeedsTwoFa => User.TwoFaSecret != null && !PassedTwoFa;
}

public class StubTradeAccount
{
    public long Id { get; init; }
    public string Currency { get; init; } = "USD";
    public double Balance { get; set; }
    public double Credit { get; set; }
    public double Margin { get; set; }
    public double Profit { get; set; }
    public List<PaymentHistoryItem> PaymentHistory { get; } = new();

    public AccountInfo GetInfo()
    {
        var equity = Balance + Profit;
        return new AccountInfo(Currency, Credit, equity, Balance + Credit, Margin, Balance, equity - Margin,
            Margin == 0 ? 0 : Math.Round(equity / Margin * 100, 2), Profit, Profit);
    }
}

public record StubMerchant(MerchantViewModel View, PaymentType PaymentType, Currency Currency);

public class StubStore
{
    public const string SeedEmail = "demo@example.com";
    public const string SeedPassword = "demo-password";

    private long _nextTradeAccountId = 5001;

    public List<StubUser> Users { get; } = new();
    // Read by every request while sign-ins add to it.
    public ConcurrentDictionary<string, StubSession> Sessions { get; } = new();
    public Dictionary<long, StubTradeAccount> TradeAccounts { get; } = new();
    public List<string> Symbols { get; } = new() { "EURUSD", "GBPUSD", "USDJPY", "XAUUSD" };
    public List<StubMerchant> Merchants { get; } = new();
    public Dictionary<string, List<OfferModel>> OffersByPartner { get; } = new();

    public StubStore()
    {
        var user = AddUser(SeedEmail, SeedPassword);
        var first = TradeAccounts[user.TradeAccountIds[0]];
        first.Balance = 10000;
        first.Credit = 500;
        first.Margin = 1200;
        first.Profit = 250.5;
        var second = AddTradeAccount(user);
        second.Balance = 2500;
        second.Margin = 300;
        second.Profit = -40.25;

        AddMerchant(1, PaymentType.BankCard, Currency.USD);
        AddMerchant(2, PaymentType.Crypto, Currency.EUR);

        OffersByPartner["00a8d5a3-143b-49bc-99ce-9a274a488ad0"] = new()
        {
            Offer("Private investor", "Trading experience"),
            Offer("Company", "Company name", "Registration number"),
        };
        OffersByPartner["YOUR_CMS_COMPANY_ID"] = new()
        {
            Offer("Standard account", "Referral code"),
            Offer("Professional account", "License number"),
        };
    }

    /// <summary>
    /// Makes a user with one empty trade account.
    /// </summary>
    public StubUser AddUser(string email, string password)
    {
        var user = new StubUser { Email = email, Password = password };
        Users.Add(user);
        AddTradeAccount(user);
        return user;
    }

    public string StartSession(StubUser user)
    {
        var token = Guid.NewGuid().ToString("N");
        Sessions[token] = new StubSession { User = user, PassedTwoFa = user.TwoFaSecret == null };
        return token;
    }

    public StubSession? FindSession(string? token)
    {
        return token != null && Sessions.TryGetValue(token, out var session) ? session : null;
    }

    private StubTradeAccount AddTradeAccount(StubUser user)
    {
        var account = new StubTradeAccount { Id = _nextTradeAccountId++ };
        TradeAccounts[account.Id] = account;
        user.TradeAccountIds.Add(account.Id);
        return account;
    }

    private void AddMerchant(int id, PaymentType paymentType, Currency currency)
    {
        var view = new MerchantViewModel
        {
            Id = id,
            Name = paymentType.GetName(),
            PaymentName = paymentType.GetName(),
            Currency = currency.ToString(),
            PaymentSystemImage = paymentType + ".svg",
            CurrencyImage = currency + ".svg",
        };
        Merchants.Add(new StubMerchant(view, paymentType, currency));
    }

    private static OfferModel Offer(string name, params string[] customFields)
    {
        return new OfferModel
        {
            OfferId = Guid.NewGuid(),
            Name = name,
            CustomRegisterInfos = customFields.Select(x => new CustomRegisterInfo { Name = x }).ToList(),
        };
    }
}
