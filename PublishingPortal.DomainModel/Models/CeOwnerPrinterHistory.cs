namespace PublishingPortal.DomainModel.Models
{
    /// <summary>
    /// One ownership period of a printer, listed in CeOwner.PrinterHistory and CePrinter.PrinterHistory.
    /// </summary>
    public class CeOwnerPrinterHistory
    {
    }
}
