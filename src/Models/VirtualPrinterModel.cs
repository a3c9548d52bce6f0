/*
 * Page for the name of the printer that one extension sends ticket data to. The name is stored on
 * the Extension itself, so this page's PrinterName reads and writes extension.PrinterName. The
 * constructor seeds it from the machine registry when a name was saved there. The page shows only
 * in install mode, with the extension checked and valid for the client, and Next requires a
 * non-empty name.
 */
using Microsoft.Win32;
using System;
using System.Linq;

namespace CustomBA.Models
{
    /// <summary>
    /// Used to specify the printer name we should send ticket data to (for extensions that redirect to a printer).
    /// </summary>
    public class VirtualPrinterModel : PageModel
    {
        string m_title;
        Extension extension;

        public VirtualPrinterModel(MainModel parent, Extension _extension)
            : base(parent)
        {
            this.extension = _extension;          
            this.m_title = String.Format("Printer for {0}", extension.Name);

            // Lookup the printer name (defaulted from registry, if the user already ran install)
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(String.Format(@"{0}\{1}",FlexaTrace.RegKeyRedirectedPrinters, _extension.ID));
            // A missing key or Name value keeps the extension's default printer name from
            // EnumExtensions.
            if (reg != null)
            {
                object value = reg.GetValue("Name");
                if (value != null)
                {
                    this.PrinterName = value.ToString();
                }
                reg.Close();
            }
        }

        public string PrinterName
        {
            get
            {
                return this.extension.PrinterName;
            }
            set
            {
                if (this.PrinterName != value)
                {
                    this.extension.PrinterName = value;
                    this.NotifyPropertyChanged("PrinterName");
                }
            }
        }

        public override bool CanGoNext()
        {
            // Only the empty string blocks Next; a whitespace-only name passes this check.
            return this.PrinterName != "";
        }

        public override bool IsVisible()
        {
            return Parent.InstallMode == EnumInstallMode.install && extension.Checked && Parent.IsValidClientExtension(extension.ID);
        }

        public override string GetTitle()
        {
            return this.m_title;
        }
    }
}
