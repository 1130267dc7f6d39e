/*
 * Links an owner to a license with optional start and end dates.
 */
using System;

namespace PublishingPortal.DomainModel.Models
{
    public class CeOwnerLicenseHistory
    {
        public Guid OwnerId { get; set; }
        public Guid LicenseId { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public CeOwner Owner { get; set; }
        public CeLicense License { get; set; }

        /// <summary>
        /// Needs both navigations set; it then prints, for example, "Example Ltd: s/n 1234" using
        /// their ToString.
        /// </summary>
        public override string ToString()
        {
            if (Owner == null || License == null)
            {
                return base.ToString();
            }

            return $"{Owner}: {License}";
        }
    }
}
