/*
 * Describes a package this class keeps passive: it is hidden and disabled, adds nothing to the
 * summary, and does nothing before or after package execution. It is required when the parent
 * needs the flexatrace feature, and its installed state comes from FlexaTrace.IsInstalled instead
 * of the package state.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Text;

namespace CustomBA.Models
{
    /// <summary>
    /// FlexaTrace product
    /// </summary>
    public class ProductFlexaTrace : Product
    {
        public ProductFlexaTrace(MainModel _model, Enums.Products _id)
            : base(_model, _id)
        {

        }

        public override bool IsVisible()
        {
            return false;
        }

        public override void GetSummary(StringBuilder sb)
        {
        }

        protected override bool GetEnabled()
        {
            return false;
        }

        public override bool Required
        {
            get
            {
                return model.RequiresFeature(Enums.Features.flexatrace);
            }
        }

        public override bool IsInstalled()
        {
            return FlexaTrace.IsInstalled();
        }

        public override void ExecutePackageBegin()
        {
        }

        public override void ExecutePackageComplete()
        {
        }
    }
}
