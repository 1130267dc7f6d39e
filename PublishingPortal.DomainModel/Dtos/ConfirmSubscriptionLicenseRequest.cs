/*
 * Pairs a Stripe.net Subscription object with an array of license Guid ids.
 */
using System;
using Stripe;

namespace PublishingPortal.DomainModel.Dtos
{
    public class ConfirmSubscriptionLicenseRequest
    {
        public Subscription Subscription { get; set; }
        public Guid[] LicenseIds { get; set; }
    }
}
