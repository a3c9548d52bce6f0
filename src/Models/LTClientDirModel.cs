/*
 * Client install-directory page, shown only for a first-time client install. Its Browse command
 * starts a folder dialog at the parent's LTClientDir and stores the selection there. HasErrors is
 * the inverse of the CanGoNext inherited from the base page.
 */
using System.Windows;
using System.Windows.Input;

namespace CustomBA.Models
{
    /// <summary>
    /// Where to install BriralixONE client. Uses a directory browse dialog
    /// </summary>
    public class LTClientDirModel : PageModelClient
    {
        public LTClientDirModel(MainModel parent)
            : base(parent)
        {
        }

        public override bool IsVisible()
        {
            return Parent.Products[Enums.Products.client].IsFirstTimeInstall();
        }

        ICommand m_browseCommand;
        public ICommand BrowseCommand
        {
            get
            {
                // Built once on first read and cached, so the binding always sees a single command
                // instance.
                if (this.m_browseCommand == null)
                {
                    this.m_browseCommand = new RelayCommand(() =>
                    {
                        string path;
                        if (Util.BrowseForFolderDialog("Select Client Installation directory", this.Parent.LTClientDir, out path))
                        {
                            this.Parent.LTClientDir = path;
                        }
                    }, null);

                }
                return this.m_browseCommand;
            }
        }

        public string Prompt
        {
            get
            {
                // The stronger advice depends only on whether the parent's ClinicalSystems
                // contains the vision key; other entries have no effect.
                if (Parent.ClinicalSystems.ContainsKey(Enums.ClinicalSystems.vision))
                {
                    return "Enter the client installation directory (it is strongly recommended that you use C:\\BriraLix if you are using Vision):";
                }
                return "Enter the client installation directory:";
            }
        }

        public override string GetTitle()
        {
            return "Client Directory";
        }

        public override bool HasErrors()
        {
            return !this.CanGoNext();
        }
    }
}
