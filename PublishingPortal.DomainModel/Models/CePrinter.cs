/*
 * Printer record with its serial number, counters, versions and model, plus owner history and
 * consumable links.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Models
{
    public class CePrinter : CeEntityBase
    {
        [Required]
        public string SerialNumber { get; set; }
        public long PrintCount { get; set; }
        public string Status { get; set; }
        public string DriverVersion { get; set; }
        public string FirmwareVersion { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// CeLicense here is a long value, not a reference to the CeLicense entity.
        /// </summary>
        [Required]
        public long CeLicense { get; set; }
        public int ModelCode { get; set; }
        public string ModelName { get; set; }

        /// <summary>
        /// Both collections start empty rather than null.
        /// </summary>
        public ICollection<CeOwnerPrinterHistory> PrinterHistory { get; set; } = new HashSet<CeOwnerPrinterHistory>();
        public ICollection<CePrinterConsumable> PrinterConsumables { get; set; } = new HashSet<CePrinterConsumable>();
    }
}
