/*
 * Request body pairing the current password with the new one; both must be present to pass
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Dtos
{
    public class ChangePasswordRequest
    {
        [Required]
        public string OldPassword { get; set; }
        [Required]
        public string NewPassword { get; set; }
    }
}
