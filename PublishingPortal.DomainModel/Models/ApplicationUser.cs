/*
 * ASP.NET Core Identity user keyed by Guid, extended with a forced-password-change flag and with
 * links to licenses and owners through join entities.
 */
using Microsoft.AspNetCore.Identity;
using System;
using System.Collections.Generic;

namespace PublishingPortal.DomainModel.Models
{
    public class ApplicationUser: IdentityUser<Guid>
    {
        /// <summary>
        /// False unless set.
        /// </summary>
        public bool IsPasswordChangeRequired { get; set; }
        public ICollection<CeLicenseUser> LicenseUsers { get; set; } = new HashSet<CeLicenseUser>();
        public ICollection<CeOwnerUser> OwnerUsers { get; set; } = new HashSet<CeOwnerUser>();
        public ApplicationUser() : base()
        {
        }
    }
}
