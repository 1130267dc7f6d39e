/*
 * Pairs a user's id with the token issued for that user.
 */
using System;

namespace PublishingPortal.DomainModel.Dtos
{
    public class UserTokenResponse
    {
        public Guid UserId { get; set; }
        public string Token { get; set; }
    }
}
