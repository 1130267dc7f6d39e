/*
 * Describes an outgoing email with sender and recipient lists, a subject and content.
 */
using System.Collections.Generic;

namespace PublishingPortal.DomainModel.Email
{
    public class EmailMessage
    {
        /// <summary>
        /// Starts both lists empty so callers can Add addresses without null checks.
        /// </summary>
        public EmailMessage()
        {
            ToAddresses = new List<EmailAddress>();
            FromAddresses = new List<EmailAddress>();
        }

        public List<EmailAddress> ToAddresses { get; set; }

        public List<EmailAddress> FromAddresses { get; set; }

        public string Subject { get; set; }

        public string Content { get; set; }
    }
}
