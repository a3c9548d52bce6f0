/*
 * Central-only wizard page titled "Client Printer Defaults"; it adds nothing to the base page
 * beyond its title.
 */
namespace CustomBA.Models
{
    /// <summary>
    /// Set client printer default options
    /// </summary>
    internal class PrinterDefaultsModel : PageModelCentral
    {
        public PrinterDefaultsModel(MainModel parent)
            : base(parent)
        {
        }

        public override string GetTitle()
        {
            return "Client Printer Defaults";
        }
    }
}
