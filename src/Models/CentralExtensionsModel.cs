/*
 * Central-only wizard page titled "Central Extensions"; beyond its title it only adds a refresh
 * when the page is left.
 */
namespace CustomBA.Models
{
    /// <summary>
    /// Allows users to manage Extensions from within Central Setup
    /// </summary>
    public class CentralExtensionsModel : PageModelCentral
    {
        public CentralExtensionsModel(MainModel parent)
            : base(parent)
        {
        }

        public override void OnActivate(bool active)
        {
            base.OnActivate(active);
            // Runs only when the page is deactivated, so the parent's ValidClientExtensions view
            // is rebuilt from the choices just made.
            if (!active)
            {
                Parent.ValidClientExtensions.View.Refresh();
            }
        }

        public override string GetTitle()
        {
            return "Central Extensions";
        }
    }
}
