/*
 * Identifies a license to claim by its serial number and a required activation code.
 */
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Dtos
{
    public class ClaimRequest
    {
        public long SerialNumber { get; set; }
        [Required]
        public string ActivationCode { get; set; }
    }
}
