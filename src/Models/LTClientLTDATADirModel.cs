using System.Linq;
using System.Windows;

namespace CustomBA.Models
{
    /// <summary>
    /// Client - LTDATA location.  Only shown if the installer can't find the appropriate LTDATA.
    /// It needs to know where to get the Editor files from in that case.
    /// </summary>
    public class LTClientLTDATADirModel : PageModel
    {
        public LTClientLTDATADirModel(MainModel parent)
            : base(parent)
        {
        }

        public override bool CanGoNext()
        {
            // Next is blocked while CreateNewLTDATAMode is unknown; any other mode allows it.
            return (Parent.CreateNewLTDATAMode != EnumCreateNewLTDATA.unknown);
        }

        public override bool IsVisible()
        {
            // Shown only for install or repair when LTDATADir is not valid.
            if ((Parent.InstallMode == EnumInstallMode.install || Parent.InstallMode == EnumInstallMode.repair) && !IsPropertyValid("LTDATADir"))
                return true;

            return false;
        }

        public override string GetTitle()
        {
            return "Client LTDATA Directory";
        }
    }
}
