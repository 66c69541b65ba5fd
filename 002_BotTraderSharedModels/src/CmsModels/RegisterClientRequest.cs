using System.ComponentModel.DataAnnotations;

namespace BotTrader.Shared.CmsModels
{
    /// <summary>
    /// A new client's sign-up data for the chosen offer, with the offer's own fields.
    /// </summary>
    public class RegisterClientRequest
    {
        public Guid OfferId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }

        [Required]
        public string Email { get; set; }

        [Required]
        public string Password { get; set; }

        public DateTime BirthDay { get; set; }
        public string PhoneNumber { get; set; }
        public string Country { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
        public string PostCode { get; set; }
        public List<CustomRegisterDataRequest> CustomRegisterData { get; set; } = new();
    }

    /// <summary>
    /// The value given for one of the offer's custom fields, named by CustomRegisterInfoId.
    /// </summary>
    public class CustomRegisterDataRequest
    {
        public CustomRegisterDataRequest(string customRegisterInfoId)
        {
            CustomRegisterInfoId = customRegisterInfoId;
        }

        public string CustomRegisterInfoId { get; set; }
        public string Value { get; set; }
    }

    public class OfferModel
    {
        public Guid OfferId { get; set; }
        public string Name { get; set; }
        public List<CustomRegisterInfo> CustomRegisterInfos { get; set; } = new();
    }

    public class CustomRegisterInfo
    {
        public string Name { get; set; }
    }
}
