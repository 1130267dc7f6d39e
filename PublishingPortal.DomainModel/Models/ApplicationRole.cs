/*
 * ASP.NET Core Identity role keyed by Guid, extended with the owner-type links held in
 * CeDefaultRole.
 */
using Microsoft.AspNetCore.Identity;
using System;
using System.Collections.Generic;

namespace PublishingPortal.DomainModel.Models
{
    public class ApplicationRole : IdentityRole<Guid>
    {
        public ICollection<CeDefaultRole> DefaultRoles { get; set; } = new HashSet<CeDefaultRole>();
        public ApplicationRole() { }
        /// <summary>
        /// Passes the role name to IdentityRole.
        /// </summary>
        public ApplicationRole(string roleName) : base(roleName) { }
    }
}
