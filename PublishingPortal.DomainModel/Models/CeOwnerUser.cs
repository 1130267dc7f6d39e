/*
 * Join row linking a user to an owner, keyed by owner id and user id.
 */
using System;

namespace PublishingPortal.DomainModel.Models
{
    public class CeOwnerUser
    {
        public Guid OwnerId { get; set; }
        public Guid UserId { get; set; }

        public CeOwner Owner { get; set; }
        public ApplicationUser User { get; set; }
    }
}
