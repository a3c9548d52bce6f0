/*
 * Summary page, entered in the planning state and marked IsUAC, and shown unless the parent's
 * IsUpgrade is true. Next is allowed only once the parent reaches Planned, and Back also requires
 * the mode to be neither uninstall nor check_update.
 */
using System;
namespace CustomBA.Models
{
    /// <summary>
    /// Progress / summary of install / uninstall etc
    /// </summary>
    internal class SummaryModel : PageModel
    {
        public SummaryModel(MainModel parent) : base(parent)
        {
            IsUAC = true;
            State = MainModel.InstallState.Planning;
        }

        public override bool CanGoBack()
        {
            return Parent.InstallMode != EnumInstallMode.uninstall && Parent.InstallMode != EnumInstallMode.check_update && Parent.State == MainModel.InstallState.Planned;
        }

        public override bool CanGoNext()
        {
            return (Parent.State == MainModel.InstallState.Planned);
        }

        public override bool IsVisible()
        {
            return !Parent.IsUpgrade();
        }

        public override string GetTitle()
        {
            return "Summary";
        }
    }
}
