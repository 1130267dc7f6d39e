using System;
using Stripe;
using StripeSubscription = Stripe.Subscription;

namespace PublishingPortal.DomainModel.Dtos
{
    /// <summary>
    /// Stripe subscription plus the licences it should confirm; a null or empty array names none.
    /// </summary>
    public class ConfirmSubscriptionLicenseRequest
    {
        public StripeSubscription Subscription { get; set; }
        public Guid[] LicenseIds { get; set; }
    }
}
