/*
 * A display name and mailbox address pair, used for the sender and recipient lists of
 * EmailMessage.
 */
namespace PublishingPortal.DomainModel.Email
{
    public class EmailAddress
    {
        public string Name { get; set; }

        public string Address { get; set; }
    }
}
