/*
 * Lets a caller choose the owner type and parent when building a CeOwner from end-user data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using PublishingPortal.DomainModel.Models;

namespace PublishingPortal.DomainModel.Dtos
{
    public class OwnerRequest : EndUserRequest
    {
        [Required]
        public Guid OwnerTypeId { get; set; }
        public Guid? ParentId { get; set; }
        public long? ClientCode { get; set; }

        /// <summary>
        /// Starts from the base mapping, then replaces its EndUserAdmin type and parent with the
        /// request's values.
        /// </summary>
        public override CeOwner CreateOwner()
        {
            var owner = base.CreateOwner();
            owner.OwnerTypeId = OwnerTypeId;
            owner.ParentId = ParentId;

            return owner;
        }

        /// <summary>
        /// Same, but the parent comes from parentOwner.Id and ParentId is ignored; a null
        /// parentOwner throws.
        /// </summary>
        public CeOwner CreateOwner(CeOwner parentOwner)
        {
            var owner = base.CreateOwner();
            owner.OwnerTypeId = OwnerTypeId;
            owner.ParentId = parentOwner.Id;

            return owner;
        }
    }
}
