/*
 * Identifies a Stripe id to invoice, with an optional description and a pay-now flag.
 */
using System.ComponentModel.DataAnnotations;
namespace PublishingPortal.DomainModel.Dtos
{
    public class StripeInvoiceRequest
    {
        [Required]
        public string StripeID { get; set; }
        public string InvoiceDescription { get; set; }
        [Required]
        public bool PayInvoice { get; set; }
    }
}
