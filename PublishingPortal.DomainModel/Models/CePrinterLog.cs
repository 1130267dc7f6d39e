/*
 * Snapshot of one printer's state: its connection, errors, counters, and film and colour
 * consumable details, tied to a CePrinter through PrinterId. It keeps its own serial number, model
 * and firmware fields, so a log row holds the values it was written with even after the printer
 * record changes.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PublishingPortal.DomainModel.Models
{
    public class CePrinterLog : CeEntityBase
    {
        /// <summary>
        /// PrinterId pairs with the Printer navigation.
        /// </summary>
        public Guid PrinterId { get; set; }
        public bool IsConnected { get; set; }
        [Required]
        public string SerialNumber { get; set; }
        public int ModelCode { get; set; }
        public string ModelName { get; set; }
        public string FirmwareVersion { get; set; }
        /// <summary>
        /// These counters and codes are plain ints, so unset values read as 0 rather than null.
        /// </summary>
        public int HandFeed { get; set; }
        public int MajorError { get; set; }
        public int MinorError { get; set; }
        public int CardsPrinted { get; set; }
        public int CardsSinceClean { get; set; }
        public int CardsBetweenCleans { get; set; }
        public int DyePanelsPrinted { get; set; }
        public string TagUid { get; set; }
        public int ShotsOnFilm { get; set; }
        public int ShotsUsed { get; set; }
        public string DyeFilmType { get; set; }
        public int FilmDob { get; set; }
        public int DyeFilmManuf { get; set; }
        public int DyeFilmProg { get; set; }
        public string ColourName { get; set; }
        public int ColourTotalPrints { get; set; }
        public int ColourPrintsRemaining { get; set; }
        public int ColourPartnerCode { get; set; }
        public string TransferName { get; set; }
        public int TransferTotalPrints { get; set; }
        public int TransferPrintsRemaining { get; set; }
        public int TransferPartnerCode { get; set; }
        /// <summary>
        /// Free-text fields; null when not supplied.
        /// </summary>
        public string DealerCode { get; set; }
        public string ProjectCode { get; set; }
        public string HolokoteImages { get; set; }

        public CePrinter Printer { get; set; }
    }
}
