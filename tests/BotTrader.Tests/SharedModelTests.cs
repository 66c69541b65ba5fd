using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using BotTrader.Shared;
using BotTrader.Shared.Models.Payment;

namespace BotTrader.Tests;

public class SharedModelTests
{
    [Fact]
    public void GetSha256_gives_the_known_digest()
    {
        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", HashGenerator.GetSha256("abc"));
    }

    [Theory]
    [InlineData(PaymentType.BankCard, "Bank card")]
    [InlineData(PaymentType.BankTransfer, "BankTransfer")]
    [InlineData((PaymentType)42, "42")]
    public void GetName_reads_the_description_else_the_name(PaymentType paymentType, string expected)
    {
        Assert.Equal(expected, paymentType.GetName());
    }

    [Fact]
    public void PaymentRequest_needs_its_required_members_and_writes_currency_by_name()
    {
        var request = new PaymentRequest
        {
            MerchantId = 1, AccountUid = "5001", FirstName = "Ann", LastName = "Lee", Email = "ann@example.com",
            CountryCode = "DE", Currency = Currency.EUR, Phone = "1", Signature = "s", Timestamp = 1, Amount = 10,
            ServerUrl = "http://localhost/", ClientIP = "localhost",
        };
        request.Email = null!;

        var results = new List<ValidationResult>();
        Assert.False(Validator.TryValidateObject(request, new ValidationContext(request), results, true));
        Assert.Contains(results, x => x.MemberNames.Contains(nameof(PaymentRequest.Email)));
        Assert.Contains("\"Currency\":\"EUR\"", JsonSerializer.Serialize(request));
    }
}
