/*
 * Carries a reset token and the new password; both are required by validation.
 */
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Dtos
{
    public class ResetPasswordRequest
    {
        [Required]
        public string Token { get; set; }
        [Required]
        public string NewPassword { get; set; }
    }
}
