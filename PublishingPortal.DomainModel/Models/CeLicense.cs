/*
 * License record carrying its identification (serial number, activation code, client code), its
 * Stripe subscription data and its activation state, plus links to owner history and users.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Models
{
    public class CeLicense : CeEntityBase
    {
        public long OemId { get; set; }
        public long Version { get; set; }
        public bool CloudServed { get; set; }
        public bool IsSubscription { get; set; }
        public string StripePlanId { get; set; }
        public long ClientCode { get; set; }
        public long SerialNumber { get; set; }
        [Required]
        public string ActivationCode { get; set; }
        public bool AllowAnonymous { get; set; }
        public string StripeSubscriptionId { get; set; }
        public bool IsConfirmed { get; set; }
        public bool IsActivated { get; set; }
        public string MachineId { get; set; }
        public string MachineName { get; set; }
        public string Fingerprint { get; set; }
        /// <summary>
        /// Null means no expiration date is stored.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Timestamp marks RowVersion as a row-version concurrency token.
        /// </summary>
        [Timestamp]
        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Both collections start empty rather than null.
        /// </summary>
        public ICollection<CeOwnerLicenseHistory> LicenseHistory { get; set; } = new HashSet<CeOwnerLicenseHistory>();
        public ICollection<CeLicenseUser> LicenseUsers { get; set; } = new HashSet<CeLicenseUser>();

        /// <summary>
        /// Prints just the serial number; for example, 1234 gives "s/n 1234".
        /// </summary>
        public override string ToString()
        {
            return $"s/n {SerialNumber}";
        }
    }
}
