/*
 * Client options page titled "Client Options", shown only when the base client-page check passes
 * and the parent's AutoUpgrade is false.
 */
namespace CustomBA.Models
{
    /// <summary>
    /// Sets options that effect only clients
    /// </summary>
    internal class ClientOptionsModel : PageModelClient
    {
        public ClientOptionsModel(MainModel parent)
            : base(parent)
        {
        }

        public override bool IsVisible()
        {
            return base.IsVisible() && !Parent.AutoUpgrade;
        }

        public override string GetTitle()
        {
            return "Client Options";
        }
    }
}
