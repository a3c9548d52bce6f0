/*
 * Shows the central page when the central product is to be installed, except in repair mode.
 */
namespace CustomBA.Models
{
    public class PageModelCentral : PageModel
    {
        public PageModelCentral(MainModel parent) : base(parent) 
        {
        }

        public override bool IsVisible()
        {
            return Parent.Products[Enums.Products.central].ToBeInstalled() && (Parent.InstallMode != EnumInstallMode.repair);
        }
    }
}
