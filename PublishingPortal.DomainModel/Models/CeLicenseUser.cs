/*
 * Join row linking a user to a license, keyed by license id and user id.
 */
using System;

namespace PublishingPortal.DomainModel.Models
{
    public class CeLicenseUser
    {
        public Guid LicenseId { get; set; }
        public Guid UserId { get; set; }

        public CeLicense License { get; set; }
        public ApplicationUser User { get; set; }
    }
}
