namespace CustomBA.Models
{
    /// <summary>
    /// Clinical systems that client can associate themselves with
    /// </summary>
    internal class ClinicalSystemsModel : PageModelCentral
    {
        /// <summary>
        /// Page with no logic of its own beyond its title; visibility comes from PageModelCentral.
        /// </summary>
        public ClinicalSystemsModel(MainModel parent)
            : base(parent)
        {
        }

        public override string GetTitle()
        {
            return "Clinical Systems";
        }
    }
}
