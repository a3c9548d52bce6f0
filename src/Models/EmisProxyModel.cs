/*
 * Page for choosing the proxy product's install directory, shown only when that product is
 * installed for the first time. Whether the parent's EmisProxyDir passes IsPropertyValid drives
 * both CanGoNext and HasErrors. The Browse command writes a folder chosen in a dialog back to that
 * property.
 */
using System.Windows.Input;
using System.Windows;

namespace CustomBA.Models
{
    /// <summary>
    /// Specify Emis Proxy installation directory
    /// </summary>
    internal class EmisProxyModel : PageModel
    {
        public EmisProxyModel(MainModel parent)
            : base(parent)
        {
        }

        public override bool IsVisible()
        {
            return Parent.Products[Enums.Products.emis_proxy].IsFirstTimeInstall();
        }

        public override bool HasErrors()
        {
            // Defined as the opposite of CanGoNext, so an invalid directory both blocks Next and
            // marks the page as having errors.
            return !this.CanGoNext();
        }

        public override bool CanGoNext()
        {
            return this.IsPropertyValid("EmisProxyDir");
        }

        ICommand m_browseCommand;
        public ICommand BrowseCommand
        {
            get
            {
                if (this.m_browseCommand == null)
                {
                    this.m_browseCommand = new RelayCommand(() =>
                    {
                        string path;
                        if (Util.BrowseForFolderDialog("Select Emis Proxy Installation directory", this.Parent.EmisProxyDir, out path))
                        {
                            this.Parent.EmisProxyDir = path;
                        }
                    }, null);

                }
                return this.m_browseCommand;
            }
        }

        public override string GetTitle()
        {
            return "Emis Proxy";
        }
    }
}
