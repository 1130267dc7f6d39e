/*
 * Summarises a subscription by plan, optional quantity, amount and currency code.
 */
namespace PublishingPortal.DomainModel.Dtos
{
    public class StripeSubscResume
    {
        public string PlanID { get; set; }
        public int? Quantity { get; set; }
        public int Amount { get; set; }
        public string Currency { get; set; }
    }
}
