/*
 * Join row linking an owner type to an Identity role, keyed by both ids.
 */
using System;

namespace PublishingPortal.DomainModel.Models
{
    public class CeDefaultRole
    {
        public Guid OwnerTypeId { get; set; }
        public Guid RoleId { get; set; }

        public CeOwnerType OwnerType { get; set; }
        public ApplicationRole Role { get; set; }
    }
}
