/*
 * Describes the product-selection page, which is shown only for a fresh install with the full UI
 * and not during an automatic upgrade.
 */
namespace CustomBA.Models
{
    class ProductsModel : PageModel
    {
        public ProductsModel(MainModel parent)
            : base(parent)
        {
        }

        public override bool IsVisible()
        {
            return Parent.InstallMode == EnumInstallMode.install
                && Parent.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full
                && !Parent.AutoUpgrade;
        }

        public override string GetTitle()
        {
            return "Select Products";
        }
    }
}
