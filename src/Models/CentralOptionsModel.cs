namespace CustomBA.Models
{
    /// <summary>
    /// Sets options that effect only Central
    /// </summary>
    internal class CentralOptionsModel : PageModelCentral
    {
        /// <summary>
        /// Page with no logic of its own beyond its title; visibility and validation come from
        /// PageModelCentral.
        /// </summary>
        public CentralOptionsModel(MainModel parent)
            : base(parent)
        {
        }

        public override string GetTitle()
        {
            return "Central Options";
        }
    }
}
