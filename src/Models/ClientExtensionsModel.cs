using System.Linq;
namespace CustomBA.Models
{
    /// <summary>
    /// Allows users to manage Extensions from within Client Setup
    /// </summary>
    public class ClientExtensionsModel : PageModelClient
    {
        public ClientExtensionsModel(MainModel parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Hidden during an automatic upgrade, where the existing extension choices are kept.
        /// </summary>
        public override bool IsVisible()
        {
            return base.IsVisible() && !Parent.AutoUpgrade;
        }

        public override string GetTitle()
        {
            return "Client Extensions";
        }
    }
}
