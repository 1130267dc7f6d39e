using System;

namespace PublishingPortal.DomainModel.Models
{
    /// <summary>
    /// Base of the stored entities: the Guid key and the time the row was created.
    /// </summary>
    public abstract class CeEntityBase
    {
        public Guid Id { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
