/*
 * Holds raw card details, from which a Stripe token is requested: the number, the expiry month and
 * year as integers, and the CVC.
 */
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Dtos
{
    public class StripeTokenRequest
    {
        [Required]
        public string CardNumber { get; set; }
        [Required]
        public int CardExpirationYear { get; set; }
        [Required]
        public int CardExpirationMonth { get; set; }
        [Required]
        public string CardCvc { get; set; }
    }
}
