/*
 * Drives the page where the site identifier is entered. On every activation the page asks the
 * parent model to check the site ID. On the first activation in add_ltdata mode it also empties
 * LTDATADir. Next is allowed only once the parent reports SiteID as valid and its state has left
 * Initialising. Back is never allowed, errors are the inverse of CanGoNext, and the page is hidden
 * for uninstalls and upgrades.
 */
namespace CustomBA.Models
{
    public class SiteIDModel : PageModel
    {
        public override string GetTitle()
        {
            return "Site Identifier";
        }

        /// <summary>
        /// Makes the LTDATADir reset happen only on the first activation of this instance, so a
        /// value entered later survives when the page is shown again.
        /// </summary>
        private bool onActivateFirstTime = true;
        public SiteIDModel(MainModel parent)
            : base(parent)
        {
            State = MainModel.InstallState.Initialising;
        }

        public override void OnActivate(bool active)
        {
            base.OnActivate(active);
            if (active && onActivateFirstTime)
            {
                // Clear out LTDATADir
                if (Parent.InstallMode == EnumInstallMode.add_ltdata)
                    Parent.LTDATADir = "";

                onActivateFirstTime = false;
            }

            if (active)
            {
                // This runs on each activation, not just the first, so the validity that CanGoNext
                // reads is refreshed whenever the page is shown.
                Parent.CheckSiteID();
            }
        }

        public override bool HasErrors()
        {
            return !CanGoNext();
        }

        public override bool CanGoNext()
        {
            return Parent.IsPropertyValid("SiteID") && Parent.State != MainModel.InstallState.Initialising;
        }

        public override bool CanGoBack()
        {
            return false;
        }

        public string Prompt
        {
            get { return "Please enter your surgeries National Practice Code e.g.E12345 so we can validate your maintenance.\n" +
                        "If you have any issues then please contact us.\n" +
                        "Tel: 0100 000 0000\n" +
                        "Email: support @vendor.example"; }
        }
        public override bool IsVisible()
        {
            return Parent.InstallMode != EnumInstallMode.uninstall && !Parent.IsUpgrade() && !Parent.AutoUpgrade;
        }
    }
}
