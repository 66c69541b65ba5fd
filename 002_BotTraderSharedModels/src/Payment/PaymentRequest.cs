/*
 * Defines the body of a payment request, plus a variant that adds cancel, response and return
 * URLs. Properties marked both required and [Required] must be set when the object is created and
 * are also subject to data-annotation validation. The description, address fields, birth date,
 * gender and order id may be left unset. In JSON, Currency is read and written as its enum member
 * name rather than as a number.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace BotTrader.Shared.Models.Payment
{
    public class PaymentRequest
    {
        [Required]
        public required int MerchantId { get; set; }

        [Required]
        public required string AccountUid { get; set; } 

        [Required]
        public required string FirstName { get; set; } 

        [Required]
        public required string LastName { get; set; }


        [Required]
        public required string Email { get; set; }

        [Required]
        public required string CountryCode { get; set; }

        [Required]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public required Currency Currency { get; set; }

        [Required]
        public required string Phone { get; set; }

        [Required]
        public required string Signature { get; set; } 

        [Required]
        public required long Timestamp { get; set; }

        public string Description { get; set; }

        public string City { get; set; }

        public string Street { get; set; }    

        public string Region { get; set; } 

        public string ZipCode { get; set; } 

        public string DateOfBirth { get; set; }

        /// <summary>
        /// Gender is nullable, so an absent gender stays null instead of defaulting to zero.
        /// </summary>
        public int? Gender { get; set; }


        [Required]
        public required decimal Amount { get; set; }

        public string OrderId { get; set; }

        [Required]
        public required string ServerUrl { get; set; }

        [Required]
        public required string ClientIP { get; set; }
    }

    public class PaymentRequestWithReturnUrls : PaymentRequest
    {
        public string CancelUrl { get; set; }
        public string ResponseUrl { get; set; }
        public string ReturnUrl { get; set; }
    }
}
