namespace PublishingPortal.DomainModel.Models
{
    /// <summary>
    /// A consumable used by a printer, listed in CePrinter.PrinterConsumables.
    /// </summary>
    public class CePrinterConsumable
    {
    }
}
