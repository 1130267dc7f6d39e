/*
 * Describes a subscription for a Stripe customer and plan, both required; the coupon and card
 * token are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Dtos
{
    public class StripeSubscRequest
    {
        [Required]
        public string CustomerID { get; set; }
        [Required]
        public string PlanID { get; set; }

        public string Coupon { get; set; }
        public string TokenID { get; set; }

        /// <summary>
        /// Both flags default to true when omitted, while Quantity defaults to 0.
        /// </summary>
        public bool ResetBilling { get; set; } = true;
        public bool Prorate { get; set; } = true;
        public int Quantity { get; set; }
    }
}
