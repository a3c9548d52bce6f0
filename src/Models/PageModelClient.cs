/*
 * Shows the client page only in install mode, with the client product checked and the full user
 * interface displayed.
 */
namespace CustomBA.Models
{
    public class PageModelClient : PageModel
    {
        public PageModelClient(MainModel parent) : base(parent) 
        {
        }

        public override bool IsVisible()
        {
            return Parent.Products[Enums.Products.client].Checked && (Parent.InstallMode == EnumInstallMode.install) && (Parent.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full);
        }
    }
}
