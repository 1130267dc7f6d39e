/*
 * Request body holding just a required new password, with no old password.
 */
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Dtos
{
    public class ChangePasswordIdRequest
    {
        [Required]
        public string NewPassword { get; set; }
    }
}
