/*
 * Editor-directory page, shown only on a first-time editor install. Its Browse command opens a
 * folder dialog that starts at the parent's EditorDir and writes the chosen path back to it.
 */
using System.Windows.Input;

namespace CustomBA.Models
{
    /// <summary>
    /// Specify editor installation directory
    /// </summary>
    internal class EditorInstallDirModel : PageModelEditor
    {
        public EditorInstallDirModel(MainModel parent)
            : base(parent)
        {
        }

        ICommand m_browseCommand;
        public ICommand BrowseCommand
        {
            get
            {
                // Created on first access and cached in m_browseCommand, so bindings always
                // receive the same command instance.
                if (this.m_browseCommand == null)
                {
                    this.m_browseCommand = new RelayCommand(() =>
                    {
                        string path;
                        // EditorDir changes only when the dialog reports a selection; a cancelled
                        // dialog leaves it as it was.
                        if (Util.BrowseForFolderDialog("Select Designer Installation directory", this.Parent.EditorDir, out path))
                        {
                            this.Parent.EditorDir = path;
                        }
                    }, null);

                }
                return this.m_browseCommand;
            }
        }

        public override bool IsVisible()
        {
            return this.Parent.Products[Enums.Products.editor].IsFirstTimeInstall();
        }

        public override string GetTitle()
        {
            return "Designer";
        }
    }
}
