/*
 * Defines the fixed set of owner types, each with a constant Guid, so code can refer to a type by
 * field and compare by Id, as EndUserRequest does with EndUserAdmin.Id. The fields are static, so
 * each one is a single shared instance for the whole process, created when the class is first
 * used.
 */
using System;
using PublishingPortal.DomainModel.Models;

namespace PublishingPortal.DomainModel.Enumerations
{
    public static class CeOwnerTypes
    {
        public static CeOwnerType GodMode = new CeOwnerType
        {
            Id = Guid.Parse("11111111-1111-1111-1111-111111111111"),
            Name = "Vantage Identity Group",
            Description = "This is the top most group and should only be used for the vantage identity group."
        };
        public static CeOwnerType Manufacturer = new CeOwnerType
        {
            Id = Guid.Parse("22222222-2222-2222-2222-222222222222"),
            Name = "Manufacturer",
            Description = "This is almost always the printer manufacturer.  But is can also be the private label owner."
        };
        /// <summary>
        /// No Description is set from here on, so it stays null for the last four types.
        /// </summary>
        public static CeOwnerType Distributor = new CeOwnerType
        {
            Id = Guid.Parse("33333333-3333-3333-3333-333333333333"),
            Name = "Distributor"
        };
        public static CeOwnerType Reseller = new CeOwnerType
        {
            Id = Guid.Parse("44444444-4444-4444-4444-444444444444"),
            Name = "Reseller"
        };
        /// <summary>
        /// Default type stamped by EndUserRequest.CreateOwner.
        /// </summary>
        public static CeOwnerType EndUserAdmin = new CeOwnerType
        {
            Id = Guid.Parse("55555555-5555-5555-5555-555555555555"),
            Name = "End-user admin"
        };
        public static CeOwnerType EndUser = new CeOwnerType
        {
            Id = Guid.Parse("66666666-6666-6666-6666-666666666666"),
            Name = "End user"
        };
    }
}
