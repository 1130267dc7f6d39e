/*
 * xUnit tests for the publishing portal domain model. They cover how request objects turn into
 * CeOwner rows, which members data-annotation validation names, how text forms fall back when
 * navigations are missing, and what the identity, payment, e-mail and owner-type types hold.
 * Request builds a request that passes validation, so each test can break one field at a time.
 * Failures flattens validation results into member names, so assertions can compare plain arrays.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.AspNetCore.Identity;
using PublishingPortal.DomainModel.Dtos;
using PublishingPortal.DomainModel.Email;
using PublishingPortal.DomainModel.Enumerations;
using PublishingPortal.DomainModel.Models;
using Xunit;

namespace EmbeddedRobotics.Tests
{
    public class DomainModelTests
    {
        /// <summary>
        /// Every field is set to a valid value, and ParentId is a random Guid, so a root owner made
        /// from it carries that id.
        /// </summary>
        private static OwnerRequest Request()
        {
            return new OwnerRequest
            {
                CompanyName = "Acme Cards",
                EmailAddress = "desk@acme.example",
                Password = "secret",
                City = "Leeds",
                SupportOSN = 7,
                WebShopUrl = "https://shop.acme.example",
                OwnerTypeId = CeOwnerTypes.Reseller.Id,
                ParentId = Guid.NewGuid()
            };
        }

        private static string[] Failures(object request)
        {
            var results = new List<ValidationResult>();
            // Passing true runs every attribute, including e-mail and URL format checks. A result
            // can name several members, so SelectMany flattens them.
            Validator.TryValidateObject(request, new ValidationContext(request), results, true);
            return results.SelectMany(r => r.MemberNames).ToArray();
        }

        [Fact]
        public void EndUserRequestCreatesAnEndUserAdminOwnerWithNoParent()
        {
            var request = new EndUserRequest { CompanyName = "Acme Cards", EmailAddress = "desk@acme.example", City = "Leeds", SupportOSN = 7 };

            // CreateOwner sets the owner type to EndUserAdmin, leaves no parent and stamps
            // CreatedDate with local time, which the InRange check holds within the last minute.
            CeOwner owner = request.CreateOwner();

            Assert.Equal("Acme Cards", owner.CompanyName);
            Assert.Equal("Leeds", owner.City);
            Assert.Equal(7, owner.SupportOSN);
            Assert.Equal(CeOwnerTypes.EndUserAdmin.Id, owner.OwnerTypeId);
            Assert.Null(owner.ParentId);
            Assert.InRange(owner.CreatedDate, DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void OwnerRequestTakesItsTypeAndTheParentGiven()
        {
            OwnerRequest request = Request();
            var parent = new CeOwner { Id = Guid.NewGuid(), CompanyName = "Parent" };

            // Without an argument, CreateOwner keeps the request's own ParentId. With a parent, it
            // takes ParentId from parent.Id instead.
            CeOwner root = request.CreateOwner();
            CeOwner child = request.CreateOwner(parent);

            Assert.Equal(CeOwnerTypes.Reseller.Id, root.OwnerTypeId);
            Assert.Equal(request.ParentId, root.ParentId);
            Assert.Equal(CeOwnerTypes.Reseller.Id, child.OwnerTypeId);
            Assert.Equal(parent.Id, child.ParentId);
            Assert.Equal("Acme Cards", child.CompanyName);
            // A null parent is not guarded: CreateOwner dereferences it and throws
            // NullReferenceException.
            Assert.Throws<NullReferenceException>(() => request.CreateOwner(null));
        }

        [Fact]
        public void ValidationNamesEachFieldThatFails()
        {
            Assert.Empty(Failures(Request()));

            OwnerRequest request = Request();
            request.CompanyName = "";
            request.EmailAddress = "not an address";
            request.WebShopUrl = "shop";
            // The order of validation results is not relied on; the names are sorted before
            // comparing. "shop" fails the URL check and "not an address" fails the e-mail check.
            Assert.Equal(new[] { "CompanyName", "EmailAddress", "WebShopUrl" }, Failures(request).OrderBy(n => n));

            // CeOwner itself carries validation: a malformed e-mail is reported, while a non-empty
            // company name passes.
            Assert.Equal(new[] { "EmailAddress" }, Failures(new CeOwner { CompanyName = "Acme", EmailAddress = "acme" }));
        }

        [Fact]
        public void TextFormsShowLoadedNavigationsAndFallBackToTheTypeName()
        {
            var owner = new CeOwner { CompanyName = "Acme" };
            var license = new CeLicense { SerialNumber = 1042 };

            Assert.Equal("Acme", owner.ToString());
            // An empty company name falls back to the type's full name, the same text
            // object.ToString gives.
            Assert.Equal(typeof(CeOwner).FullName, new CeOwner { CompanyName = "" }.ToString());
            Assert.Equal("s/n 1042", license.ToString());
            Assert.Equal("Acme: s/n 1042", new CeOwnerLicenseHistory { Owner = owner, License = license }.ToString());
            // A licence history entry prints "owner: licence" only when both navigations are
            // loaded; with License missing, it falls back to the type name.
            Assert.Equal(typeof(CeOwnerLicenseHistory).FullName, new CeOwnerLicenseHistory { Owner = owner }.ToString());
            Assert.Equal("Client code 7 -> Acme", new CeDefaultOwner { ClientCode = 7, Owner = owner }.ToString());
            // A default-owner mapping without a loaded Owner falls back to the type name even
            // though ClientCode is set.
            Assert.Equal(typeof(CeDefaultOwner).FullName, new CeDefaultOwner { ClientCode = 7 }.ToString());
        }

        [Fact]
        public void IdentityAndPaymentModelsHoldWhatTheyCarry()
        {
            IdentityUser<Guid> user = new ApplicationUser { Id = Guid.NewGuid(), UserName = "ann" };
            var role = new ApplicationRole("Admin");
            var request = new ConfirmSubscriptionLicenseRequest { Subscription = new Stripe.Subscription { Id = "sub_1" }, LicenseIds = new[] { Guid.NewGuid() } };
            var message = new EmailMessage { Subject = "Welcome" };
            message.ToAddresses.Add(new EmailAddress { Name = "Ann", Address = "ann@acme.example" });

            // A new ApplicationUser starts with an empty OwnerUsers collection, not null, so it
            // can be read at once.
            Assert.Empty(((ApplicationUser)user).OwnerUsers);
            Assert.Equal("Admin", role.Name);
            Assert.Equal("sub_1", request.Subscription.Id);
            Assert.Single(message.ToAddresses);
            // Both address lists of a new EmailMessage exist from the start; only the list added
            // to holds an entry.
            Assert.Empty(message.FromAddresses);
            var types = new[] { CeOwnerTypes.GodMode, CeOwnerTypes.Manufacturer, CeOwnerTypes.Distributor, CeOwnerTypes.Reseller, CeOwnerTypes.EndUserAdmin, CeOwnerTypes.EndUser };
            // All six owner types must have distinct ids, because CreateOwner and requests select
            // a type by Id alone.
            Assert.Equal(6, types.Select(t => t.Id).Distinct().Count());
            Assert.Equal("End-user admin", CeOwnerTypes.EndUserAdmin.Name);
        }
    }
}
