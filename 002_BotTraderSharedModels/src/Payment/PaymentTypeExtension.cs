/*
 * Gives each PaymentType value a display name taken from its Description attribute, and falls back
 * to the enum member name.
 */
using System.ComponentModel;

namespace BotTrader.Shared.Models.Payment
{

    public static class PaymentTypeExtension
    {
        public static string GetName(this PaymentType paymentType)
        {
            var enumField = paymentType.GetType().GetField(paymentType.ToString());

            // A cast number that matches no defined member has no field, so its ToString text, the
            // number itself, is returned.
            if (enumField == null)
            {
                return paymentType.ToString();
            }

            var descriptionAttribute = (DescriptionAttribute)Attribute.GetCustomAttribute(
                enumField, 
                typeof(DescriptionAttribute));

            if (descriptionAttribute != null)
            {
                return descriptionAttribute.Description;
            }

            return paymentType.ToString();
        }
    }
}
