/*
 * Describes the Redmon64 package, which is hidden from the product list and has the inherited
 * permanent flag set in its constructor. It is required only when the parent needs the redmon
 * feature and the operating system is 64-bit. It counts as installed in any known state except
 * Absent, and before execution it only logs, without calling the base behaviour.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
namespace CustomBA.Models
{
    /// <summary>
    /// Redmon64 product
    /// </summary>
    internal class ProductRedmon64 : Product
    {
        public ProductRedmon64(MainModel _model, Enums.Products _id)
            : base(_model, _id)
        {
            this.permanent = true;
        }

        string InstallDir
        {
            get
            {
                return base.model.LTClientDir.TrimEnd('\\');
            }
        }

        public override bool IsVisible()
        {
            return false;
        }

        public override bool IsInstalled()
        {
            return this.PackageState != PackageState.Absent && this.PackageState != PackageState.Unknown;
        }

        public override bool Required
        {
            get
            {
                return base.model.RequiresFeature(Enums.Features.redmon) && Environment.Is64BitOperatingSystem;
            }
        }

        public override void ExecutePackageBegin()
        {
            this.LogMessage("ExecutePackageBegin");
        }
    }
}
