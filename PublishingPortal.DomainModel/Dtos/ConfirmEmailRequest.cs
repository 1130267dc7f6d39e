/*
 * Holds a single token string for email confirmation, with no validation attributes.
 */
namespace PublishingPortal.DomainModel.Dtos
{
    public class ConfirmEmailRequest
    {
        public string Token { get; set; }
    }
}
