/*
 * Shows the editor page when the editor product reports IsFirstTimeInstall and the install mode is
 * not uninstall.
 */
namespace CustomBA.Models
{
    public class PageModelEditor : PageModel
    {
        public PageModelEditor(MainModel parent) : base(parent)
        { 
        }

        public override bool IsVisible()
        {
            return Parent.Products[Enums.Products.editor].IsFirstTimeInstall() && (Parent.InstallMode != EnumInstallMode.uninstall);
        }
    }
}
