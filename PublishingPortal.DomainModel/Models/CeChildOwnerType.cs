/*
 * Join row linking one owner type to another as its child, keyed by both type ids.
 */
using System;

namespace PublishingPortal.DomainModel.Models
{
    public class CeChildOwnerType
    {
        public Guid OwnerTypeId { get; set; }
        public Guid ChildOwnerTypeId { get; set; }

        public CeOwnerType OwnerType { get; set; }
        public CeOwnerType ChildOwnerType { get; set; }
    }
}
