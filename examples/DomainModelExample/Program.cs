/*
 * Runs the owner sign-up flow of the domain model. It builds an EndUserRequest from the arguments,
 * validates it with data annotations, turns it into a root owner and creates a reseller owner
 * beneath it. It then prints the text forms of a licence history entry and a default-owner
 * mapping. Validation failures are only printed; the owners are still created, and the exit code
 * becomes 1.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using PublishingPortal.DomainModel.Dtos;
using PublishingPortal.DomainModel.Enumerations;
using PublishingPortal.DomainModel.Models;

namespace DomainModelExample
{
    /// <summary>
    /// Signs up a company as an owner, validates the request, and creates a reseller under it.
    /// Usage: DomainModelExample "company name" email-address
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: DomainModelExample \"company name\" email-address");
                return 2;
            }

            // A fresh Guid in "N" format gives a 32-hex-digit throwaway password, so the Password
            // member is filled.
            var signup = new EndUserRequest { CompanyName = args[0], EmailAddress = args[1], Password = Guid.NewGuid().ToString("N") };
            var failures = new List<ValidationResult>();
            // Passing true checks every validation attribute, such as the e-mail format, not only
            // Required ones.
            if (!Validator.TryValidateObject(signup, new ValidationContext(signup), failures, true))
            {
                foreach (ValidationResult failure in failures)
                {
                    Console.WriteLine($"Invalid {string.Join(", ", failure.MemberNames)}: {failure.ErrorMessage}");
                }
            }

            CeOwner owner = signup.CreateOwner();
            // The key is set here so the reseller's ParentId can carry it.
            owner.Id = Guid.NewGuid();
            Console.WriteLine($"Owner: {owner} <{owner.EmailAddress}>, type {CeOwnerTypes.EndUserAdmin.Name}, created {owner.CreatedDate:yyyy-MM-dd HH:mm}");

            var resellerRequest = new OwnerRequest { CompanyName = owner.CompanyName + " Resale", EmailAddress = owner.EmailAddress, OwnerTypeId = CeOwnerTypes.Reseller.Id };
            // CreateOwner(owner) takes ParentId from owner.Id. The Parent navigation is set
            // separately, because the printed text form of the parent comes from that object.
            CeOwner reseller = resellerRequest.CreateOwner(owner);
            reseller.Parent = owner;
            Console.WriteLine($"Child owner: {reseller}, type {CeOwnerTypes.Reseller.Name}, parent {reseller.Parent} ({reseller.ParentId})");

            var license = new CeLicense { SerialNumber = 1001 };
            Console.WriteLine($"Licence history: {new CeOwnerLicenseHistory { Owner = reseller, License = license, StartDate = DateTime.Now }}");
            Console.WriteLine($"Default owner: {new CeDefaultOwner { ClientCode = 42, Owner = owner }}");
            // Failures never stop the run; they only change the exit code.
            return failures.Count == 0 ? 0 : 1;
        }
    }
}
