/*
 * Owner record for a company, holding its profile, its billing ids and links to users, licenses,
 * printers and articles. ParentId and Parent point upward while Children lists the owners below,
 * so owners nest under one another. OwnerTypeId picks one of the CeOwnerTypes values.
 * EndUserRequest and OwnerRequest build instances of this class.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Models
{
    public class CeOwner : CeEntityBase
    {
        /// <summary>
        /// Null for an owner with no parent.
        /// </summary>
        public Guid? ParentId { get; set; }
        public Guid OwnerTypeId { get; set; }
        /// <summary>
        /// CeDefaultOwner rows pointing at this owner, each with its own client code.
        /// </summary>
        public ICollection<CeDefaultOwner> DefaultOwners { get; set; } = new HashSet<CeDefaultOwner>();

        [Required]
        public string CompanyName { get; set; }

        public string ContactPerson { get; set; }

        /// <summary>
        /// EmailAddress and Url only check the format when validation runs, and null values pass.
        /// </summary>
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
        /// <summary>
        /// Concurrency token, as on CeLicense.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }
        public string StripeID { get; set; }
        public string BusinessVatID { get; set; }

        public CeOwner Parent { get; set; }
        public CeOwnerType OwnerType { get; set; }
        /// <summary>
        /// All collections start empty, not null, so items can be added straight away.
        /// </summary>
        public ICollection<CeOwner> Children { get; set; } = new HashSet<CeOwner>();

        public ICollection<CeOwnerLicenseHistory> LicenseHistory { get; set; } = new HashSet<CeOwnerLicenseHistory>();
        public ICollection<CeOwnerPrinterHistory> PrinterHistory { get; set; } = new HashSet<CeOwnerPrinterHistory>();
        public ICollection<CeOwnerUser> OwnerUsers { get; set; } = new HashSet<CeOwnerUser>();
        public ICollection<CePublisherArticle> PublisherArticle { get; set; } = new HashSet<CePublisherArticle>();

        /// <summary>
        /// Falls back to the base text when CompanyName is null or empty: "" gives the base result,
        /// while "Example Ltd" prints as is.
        /// </summary>
        public override string ToString()
        {
            if(!string.IsNullOrEmpty(CompanyName)) {
                return CompanyName;
            }

            return base.ToString();
        }
    }
}
