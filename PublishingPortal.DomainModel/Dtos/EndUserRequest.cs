/*
 * Collects sign-up data for an end-user company and turns it into a CeOwner. CreateOwner copies
 * the profile fields one to one and stamps the owner type and creation time. OwnerRequest derives
 * from this class and overrides CreateOwner to replace the owner type and set a parent. The
 * account fields UserName and Password stay on the request and are not copied into the owner.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PublishingPortal.DomainModel.Enumerations;
using PublishingPortal.DomainModel.Models;

namespace PublishingPortal.DomainModel.Dtos
{
    public class EndUserRequest
    {
        [Required]
        public string CompanyName { get; set; }
        public string ContactPerson { get; set; }
        /// <summary>
        /// Required and EmailAddress are checked only when data-annotation validation runs on the
        /// request, not by CreateOwner itself.
        /// </summary>
        [Required]
        [EmailAddress]
        public string EmailAddress { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string PhoneNumber { get; set; }
        public string PrinterBrand { get; set; }
        public string CompanyType { get; set; }
        public string Alias { get; set; }
        public bool UseTrialOption { get; set; }
        public bool AllowContactEmail { get; set; }
        public bool AllowContactPhone { get; set; }
        public DateTime? ContactDate { get; set; }
        public bool Newsletter { get; set; }
        public string Version { get; set; }
        public int? SupportOSN { get; set; }
        public string FaxNumber { get; set; }
        public string PreferredLanguage { get; set; }
        public string Description { get; set; }
        public byte[] Image { get; set; }
        [Url]
        public string WebShopUrl { get; set; }
        public string StripeID { get; set; }
        public string BusinessVatID { get; set; }
        public string UserName { get; set; }
        [Required]
        public string Password { get; set; }

        /// <summary>
        /// Virtual so subclasses can start from this mapping and adjust it; each call builds a new
        /// CeOwner, so one request can yield several independent owners.
        /// </summary>
        public virtual CeOwner CreateOwner()
        {
            // Every owner built here is typed EndUserAdmin whatever the input, and CreatedDate
            // takes the local clock through DateTime.Now, not UTC; the Image array is assigned by
            // reference, so owner and request share the same bytes.
            return new CeOwner
            {
                CompanyName = CompanyName,
                ContactPerson = ContactPerson,
                EmailAddress = EmailAddress,
                Address = Address,
                City = City,
                State = State,
                ZipCode = ZipCode,
                Country = Country,
                PhoneNumber = PhoneNumber,
                PrinterBrand = PrinterBrand,
                CompanyType = CompanyType,
                Alias = Alias,
                UseTrialOption = UseTrialOption,
                AllowContactEmail = AllowContactEmail,
                AllowContactPhone = AllowContactPhone,
                ContactDate = ContactDate,
                Newsletter = Newsletter,
                Version = Version,
                SupportOSN = SupportOSN,
                FaxNumber = FaxNumber,
                PreferredLanguage = PreferredLanguage,
                StripeID = StripeID,
                BusinessVatID = BusinessVatID,
                Description = Description,
                Image = Image,
                WebShopUrl = WebShopUrl,

                OwnerTypeId = CeOwnerTypes.EndUserAdmin.Id,
                CreatedDate = DateTime.Now
            };
        }
    }
}
