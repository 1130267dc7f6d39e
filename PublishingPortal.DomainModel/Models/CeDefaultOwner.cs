/*
 * Maps a client code to an owner.
 */
using System;

namespace PublishingPortal.DomainModel.Models
{
    public class CeDefaultOwner
    {
        public Guid Id { get; set; }
        public long ClientCode { get; set; }
        public Guid OwnerId { get; set; }

        public CeOwner Owner { get; set; }

        /// <summary>
        /// With Owner set, client code 42 and company Example Ltd print as "Client code 42 -&gt;
        /// Example Ltd"; otherwise the base text is used.
        /// </summary>
        public override string ToString()
        {
            if(Owner != null) {
                return $"Client code {ClientCode} -> {Owner}";
            }

            return base.ToString();
        }
    }
}
