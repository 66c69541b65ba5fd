// Stands in for the trading service's servers (its API, its CMS and its notification hub) so the
// client can run here: in memory, seeded at start, doing the work from what it is sent.
using System.Globalization;
using BotTrader.Shared.BotModels;
using BotTrader.Shared.BotModels.Simulation;
using BotTrader.Shared.CmsModels;
using BotTrader.Shared.Models;
using BotTrader.Shared.Models.Payment;
using Microsoft.AspNetCore.SignalR;
using OtpNet;
using QRCoder;

namespace BotTraderServer;

public class Program
{
    public static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<StubStore>();
        builder.Services.AddSignalR();
        builder.Services.AddCors(options => options.AddDefaultPolicy(policy => policy
            .WithOrigins("http://localhost:5000").AllowAnyHeader().AllowAnyMethod().AllowCredentials()));

        var app = builder.Build();
        app.UseCors();
        MapAccount(app);
        MapTrading(app);
        MapPayment(app);
        MapCms(app);
        app.MapHub<NotificationHub>("hubs/notifications");
        app.Run();
    }

    /// <summary>
    /// The bearer token, or the access_token query value that SignalR sends over WebSockets.
    /// </summary>
    public static string? GetToken(HttpContext context)
    {
        var header = context.Request.Headers.Authorization.ToString();
        return header.StartsWith("Bearer ") ? header["Bearer ".Length..] : context.Request.Query["access_token"];
    }

    private static IResult WithSession(HttpContext context, StubStore store, Func<StubSession, IResult> action)
    {
        var session = store.FindSession(GetToken(context));
        return session == null ? Results.Unauthorized() : action(session);
    }

    private static void MapAccount(WebApplication app)
    {
        app.MapPost("api/account/login", (LoginModel model, StubStore store) =>
        {
            var user = store.Users.Find(x => x.Email == model.Email && x.Password == model.Password);
            return user == null
                ? Results.Unauthorized()
                : Results.Ok(new TokenModel { Token = store.StartSession(user), RefreshToken = Guid.NewGuid().ToString("N") });
        });
        app.MapPost("api/account/login2fa", (Enable2FaRequest request, HttpContext context, StubStore store) =>
            WithSession(context, store, session =>
            {
                session.PassedTwoFa |= IsCurrentCode(session.User.TwoFaSecret, request.Token);
                return Results.Ok(session.PassedTwoFa);
            }));
        app.MapPost("api/account/logout", (HttpContext context, StubStore store) =>
        {
            store.Sessions.TryRemove(GetToken(context) ?? "", out _);
            return Results.Ok();
        });
        app.MapGet("api/account/check", (HttpContext context, StubStore store) =>
            WithSession(context, store, _ => Results.Ok()));
        app.MapGet("api/account/needTwoFa", (HttpContext context, StubStore store) =>
            store.FindSession(GetToken(context))?.NeedsTwoFa ?? false);
        app.MapGet("api/account/twoFaEnabled", (HttpContext context, StubStore store) =>
            WithSession(context, store, session => Results.Ok(session.User.TwoFaSecret != null)));
        app.MapGet("api/account/enable2fa", (HttpContext context, StubStore store) =>
            WithSession(context, store, session =>
            {
                var secret = Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));
                session.User.PendingTwoFaSecret = secret;
                var uri = $"otpauth://totp/BotTrader:{Uri.EscapeDataString(session.User.Email)}?secret={secret}&issuer=BotTrader";
                var png = PngByteQRCodeHelper.GetQRCode(uri, QRCodeGenerator.ECCLevel.Q, 5);
                return Results.Ok(new Enable2FaResponse { ManualSetupCode = secret, QrCodeImageBase64 = Convert.ToBase64String(png) });
            }));
        app.MapPost("api/account/enable2fa", (Enable2FaRequest request, HttpContext context, StubStore store) =>
            WithSession(context, store, session =>
            {
                if (!IsCurrentCode(session.User.PendingTwoFaSecret, request.Token))
                {
                    return Results.Ok(false);
                }

                session.User.TwoFaSecret = session.User.PendingTwoFaSecret;
                session.User.PendingTwoFaSecret = null;
                session.PassedTwoFa = true;
                return Results.Ok(true);
            }));
    }

    private static bool IsCurrentCode(string? secret, string? code)
    {
        return secret != null && code != null
            && new Totp(Base32Encoding.ToBytes(secret)).VerifyTotp(code.Trim(), out _, VerificationWindow.RfcSpecifiedNetworkDelay);
    }

    private static void MapTrading(WebApplication app)
    {
        app.MapGet("api/symbols", (HttpContext context, StubStore store) =>
            WithSession(context, store, _ => Results.Ok(store.Symbols)));
        app.MapGet("api/tradeAccounts", (HttpContext context, StubStore store) =>
            WithSession(context, store, session => Results.Ok(session.User.TradeAccountIds)));
        app.MapGet("api/tradeAccounts/{id:long}/info", (long id, HttpContext context, StubStore store) =>
            WithSession(context, store, session => session.User.TradeAccountIds.Contains(id)
                ? Results.Ok(store.TradeAccounts[id].GetInfo())
                : Results.NotFound()));
        app.MapGet("api/bots", (HttpContext context, StubStore store) =>
            WithSession(context, store, session => Results.Ok(session.User.Bots)));

        MapBotAction(app, HttpMethod.Post, "api/bots", "added", (session, item, store) =>
        {
            item.Id = Guid.NewGuid();
            item.IsStop = false;
            session.User.Bots.Add(item);
            return item;
        });
        MapBotAction(app, HttpMethod.Put, "api/bots", "changed", OnStoredBot((session, bot, item, store) =>
        {
            bot.TradeAccountId = item.TradeAccountId;
            bot.CandleInfo = item.CandleInfo;
            bot.BotSettings = item.BotSettings;
        }));
        MapBotAction(app, HttpMethod.Post, "api/bots/delete", "deleted",
            OnStoredBot((session, bot, item, store) => session.User.Bots.Remove(bot)));
        MapBotAction(app, HttpMethod.Post, "api/bots/start", "started", OnStoredBot((session, bot, item, store) => bot.IsStop = false));
        MapBotAction(app, HttpMethod.Post, "api/bots/stop", "stopped", OnStoredBot((session, bot, item, store) => bot.IsStop = true));
        MapBotAction(app, HttpMethod.Post, "api/bots/closeAll", "closed all its orders", OnStoredBot((session, bot, item, store) =>
        {
            var account = store.TradeAccounts[bot.TradeAccountId];
            account.Balance += account.Profit;
            account.Profit = 0;
        }));

        app.MapPost("api/simulation", (SimulationWorkItemRequest request, HttpContext context, StubStore store) =>
            WithSession(context, store, _ => Results.Ok(Simulation.Run(request))));
    }

    /// <summary>
    /// An action on the user's stored bot with the Id sent; none is taken when no bot has that Id.
    /// </summary>
    private static Func<StubSession, BotWorkItemRequest, StubStore, BotWorkItemRequest?> OnStoredBot(
        Action<StubSession, BotWorkItemRequest, BotWorkItemRequest, StubStore> change)
    {
        return (session, item, store) =>
        {
            var bot = session.User.Bots.Find(x => x.Id == item.Id);
            if (bot != null)
            {
                change(session, bot, item, store);
            }
            return bot;
        };
    }

    /// <summary>
    /// A change to one of the user's bots; the user's hub connections are told what happened.
    /// </summary>
    private static void MapBotAction(WebApplication app, HttpMethod method, string pattern, string happened,
        Func<StubSession, BotWorkItemRequest, StubStore, BotWorkItemRequest?> action)
    {
        app.MapMethods(pattern, new[] { method.Method }, async (BotWorkItemRequest item, HttpContext context, StubStore store,
            IHubContext<NotificationHub> hub) =>
        {
            var session = store.FindSession(GetToken(context));
            if (session == null)
            {
                return Results.Unauthorized();
            }

            var bot = action(session, item, store);
            if (bot == null)
            {
                return Results.NotFound();
            }

            var message = new NotificationMessage
            {
                MessageType = MessageType.Info,
                Message = $"Bot {bot.CandleInfo.Symbol} {bot.CandleInfo.Interval} {happened}.",
            };
            await hub.Clients.Group(session.User.Email).SendAsync("ReceiveNotification", message);
            return Results.Ok();
        });
    }

    private static void MapPayment(WebApplication app)
    {
        app.MapGet("api/payment/merchants", (HttpContext context, StubStore store) =>
            WithSession(context, store, _ => Results.Ok(store.Merchants.Select(x => x.View))));
        app.MapPost("api/payment/deposit", (decimal amount, long accountId, int merchantId, string host,
            HttpContext context, StubStore store) =>
            WithSession(context, store, session =>
            {
                var merchant = store.Merchants.Find(x => x.View.Id == merchantId);
                if (merchant == null || !session.User.TradeAccountIds.Contains(accountId))
                {
                    return Results.Ok(new GetPaymentUrlResponse { Id = Guid.NewGuid(), IsSuccess = false, Message = "Unknown payment method" });
                }

                store.TradeAccounts[accountId].PaymentHistory.Add(new PaymentHistoryItem
                {
                    Amount = amount,
                    Currency = merchant.Currency,
                    PaymentType = merchant.PaymentType,
                    Status = Status.Pending,
                    CreationTime = DateTimeOffset.Now,
                });
                // The payment stand-in never reports a payment as made.
                return Results.Ok(new GetPaymentUrlResponse { Id = Guid.NewGuid(), IsSuccess = true, Url = host + "PaymentCancel" });
            }));
        app.MapPost("api/payment/history", (GetPaymentHistoryRequest request, HttpContext context, StubStore store) =>
            WithSession(context, store, session =>
            {
                var id = long.Parse(request.TradeAccountId, CultureInfo.InvariantCulture);
                return session.User.TradeAccountIds.Contains(id)
                    ? Results.Ok(new GetPaymentHistoryResponse { PaymentHistoryItems = store.TradeAccounts[id].PaymentHistory })
                    : Results.NotFound();
            }));
    }

    private static void MapCms(WebApplication app)
    {
        app.MapGet("ClientApi/GetOffers", (string partnerId, StubStore store) =>
            store.OffersByPartner.GetValueOrDefault(partnerId) ?? new List<OfferModel>());
        app.MapPost("ClientApi/createUser", (RegisterClientRequest request, StubStore store) =>
        {
            if (string.IsNullOrWhiteSpace(request.Email) || string.IsNullOrWhiteSpace(request.Password))
            {
                return new RegisterModelResponse { ErrorMessage = "Email and password are required." };
            }
            if (store.Users.Exists(x => x.Email == request.Email))
            {
                return new RegisterModelResponse { ErrorMessage = "A user with this email already exists." };
            }

            var user = store.AddUser(request.Email, request.Password);
            return new RegisterModelResponse { Success = true, Token = store.StartSession(user) };
        });
    }
}
