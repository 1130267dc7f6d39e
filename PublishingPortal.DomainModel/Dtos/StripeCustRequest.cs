/*
 * Gathers customer and payment details tied to an owner for Stripe; only CustomerName and Address
 * carry Required, so the rest may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Dtos
{
    public class StripeCustRequest
    {
        public string StripeID { get; set; }

        [Required]
        public string CustomerName { get; set; }

        public string PhoneNumber { get; set; }

        public string City { get; set; }

        public string Country { get; set; }

        [Required]
        public string Address { get; set; }

        public string ZipCode { get; set; }

        public string State { get; set; }

        public string BusinessVatID { get; set; }

        public string ContactPerson { get; set; }

        public string EmailAddress { get; set; }

        public string TokenID { get; set; }

        public string CardID { get; set; }

        /// <summary>
        /// If not set, OwnerID stays Guid.Empty, since the Guid type cannot be null.
        /// </summary>
        public Guid OwnerID { get; set; }
    }
}
