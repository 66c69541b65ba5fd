using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using BotTrader.Shared;
using BotTrader.Shared.Models.Payment;

// Usage: dotnet run --project 002_BotTraderSharedModels/example -- [text to hash]
var text = args.Length > 0 ? string.Join(" ", args) : "BotTrader";
Console.WriteLine($"SHA-256 of \"{text}\": {HashGenerator.GetSha256(text)}");

Console.WriteLine("Payment types:");
foreach (var paymentType in Enum.GetValues<PaymentType>())
{
    Console.WriteLine($"  {paymentType}: {paymentType.GetName()}");
}

var request = new PaymentRequest
{
    MerchantId = 1,
    AccountUid = "5001",
    FirstName = "Ann",
    LastName = "Lee",
    Email = "ann@example.com",
    CountryCode = "DE",
    Currency = Currency.EUR,
    Phone = "+49301234567",
    Amount = 100m,
    ServerUrl = "http://localhost:5100/",
    ClientIP = "localhost",
    Timestamp = 1767225600,
    Signature = HashGenerator.GetSha256("5001" + "100" + "EUR"),
};

var results = new List<ValidationResult>();
var isValid = Validator.TryValidateObject(request, new ValidationContext(request), results, true);
Console.WriteLine($"PaymentRequest is valid: {isValid}");
foreach (var result in results)
{
    Console.WriteLine($"  {result.ErrorMessage}");
}

Console.WriteLine(JsonSerializer.Serialize(request));
