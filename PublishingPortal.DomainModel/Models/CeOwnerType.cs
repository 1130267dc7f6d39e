/*
 * Owner type row with a name, a description, default roles and the owners of that type; child and
 * parent links run through CeChildOwnerType.
 */
using System.Collections.Generic;

namespace PublishingPortal.DomainModel.Models
{
    public class CeOwnerType : CeEntityBase
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public ICollection<CeDefaultRole> DefaultRoles { get; set; } = new HashSet<CeDefaultRole>();

        /// <summary>
        /// Unlike DefaultRoles, these three collections start null.
        /// </summary>
        public ICollection<CeOwner> Owners { get; set; }

        public ICollection<CeChildOwnerType> ChildOwnerTypes { get; set; }
        public ICollection<CeChildOwnerType> ParentOwnerTypes { get; set; }
    }
}
