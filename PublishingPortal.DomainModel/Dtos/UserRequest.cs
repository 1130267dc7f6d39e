/*
 * Account sign-up data: a required, format-checked email, a required password, an optional user
 * name and an optional owner id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Dtos
{
    public class UserRequest
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }
        public string UserName { get; set; }
        [Required]
        public string Password { get; set; }
        public Guid? OwnerId { get; set; }
    }
}
