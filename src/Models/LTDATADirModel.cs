/*
 * Page for the data directory, working in one of two modes chosen by the parent's AddingLTDATA.
 * When adding, the user names a parent directory in which LTDATA will be created; otherwise the
 * user names an existing LTDATA directory. The title and label text follow that mode, and the
 * Browse command writes the chosen folder to the parent's LTDATADir. Whether that property is
 * valid gates both Next and HasErrors.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CustomBA.Models
{
    /// <summary>
    /// Allows user to specify LTDATA directory
    /// We install Central into LTDATA\install (so that it's safe from deletion if the user deletes LTDATA)
    /// </summary>
    internal class LTDATADirModel : PageModelCentral
    {
        public LTDATADirModel(MainModel parent)
            : base(parent)
        {
        }

        public override bool HasErrors()
        {
            return !this.CanGoNext();
        }

        public override bool CanGoNext()
        {
            return this.IsPropertyValid("LTDATADir");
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
                        // LTDATADir changes only when the dialog returns a selection.
                        if (Util.BrowseForFolderDialog("Select directory to create LTDATA in", this.Parent.LTDATADir, out path))
                        {
                            this.Parent.LTDATADir = path;
                        }
                    }, null);

                }
                return this.m_browseCommand;
            }
        }

        public string LabelText
        {
            get
            {
                if (Parent.AddingLTDATA())
                {
                    return @"Enter directory to install BriralixONE Central into (a directory called LTDATA will be created in this directory):";
                }
                else
                {
                    return @"Enter existing LTDATA directory to use:";
                }
            }
        }

        public override bool IsVisible()
        {
            // Shown when adding a new directory, or when reusing an existing one while the parent
            // reports UnderLTDATA false; reusing with UnderLTDATA true skips the page.
            return Parent.AddingLTDATA() || (Parent.CreateNewLTDATAMode == EnumCreateNewLTDATA.use_existing && !Parent.UnderLTDATA);
        }

        public override string GetTitle()
        {
            if (!Parent.AddingLTDATA())
                return "Use Existing LTDATA Directory";
            return "Create New LTDATA Directory";
        }
    }
}
