/*
 * Describes the core package, which is always required, never shown in the product list, and
 * installed as a single "all" feature. Its requested state follows the parent's install mode.
 * Before its package runs, it pushes the bundle variables the package reads, all taken from the
 * parent model.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Linq;

namespace CustomBA.Models
{
    /// <summary>
    /// Core product
    /// </summary>
    internal class ProductCore : Product
    {
        public ProductCore(MainModel _model, Enums.Products id)
            : base(_model, id)
        {

        }

        public override bool IsVisible()
        {
            return false;
        }

        public override bool IsInstalled()
        {
            // Any known state other than Absent counts as installed.
            return PackageState != PackageState.Absent && PackageState != PackageState.Unknown;
        }

        public override string[] GetFeatures()
        {
            return new string[] { "all" };
        }

        public override bool Required
        {
            get
            {
                return true;
            }
        }

        protected override RequestState GetPresentState()
        {
            // The present state is requested as Repair rather than Present, so every installing
            // mode in GetRequestState asks for a repair of this package.
            return RequestState.Repair;
        }

        public override RequestState GetRequestState()
        {
            // Example: uninstall requests Absent, upgrade requests Repair, and any mode not
            // listed, such as check_update, requests None.
            switch (model.InstallMode)
            {
                case EnumInstallMode.install:
                case EnumInstallMode.add_ltdata:
                case EnumInstallMode.upgrade:
                case EnumInstallMode.repair:
                case EnumInstallMode.reinstall_ltdata:
                    return this.GetPresentState();
                case EnumInstallMode.uninstall:
                    return RequestState.Absent;
                default:
                    return RequestState.None;
            }
        }

        // Strip trailing "\" from LTDATA location
        private string LTDATADir
        {
            get
            {
                return this.model.LTDATADir.TrimEnd('\\');
            }
        }

        public override void ExecutePackageBegin()
        {
            // The base call runs first and the variables are set afterwards. LT_DATADIR_INSTALL is
            // the install subfolder of LTDATADirForInstall, or empty when that is blank, and
            // LT_COPY_INSTALLER is true only when the parent is not UnderLTDATA.
            base.ExecutePackageBegin();
            this.SetBurnVar("CustomBAProductCode", model.ProductCode);
            this.SetBurnVar("LT_DATADIR", this.model.LTDATADirForInstall);
            string ltdatadir = this.model.LTDATADirForInstall;
            this.SetBurnVar("LT_DATADIR_INSTALL", (String.IsNullOrWhiteSpace(ltdatadir) ? "" : System.IO.Path.Combine(ltdatadir, "install")));
            this.SetBurnVar("LT_ONE_INSTALLER", model.Exe);
            this.SetBurnVar("LT_ID", this.model.ClientID);
            this.SetBurnVar("LT_COPY_INSTALLER", BoolToBurnVar(!this.model.UnderLTDATA));
            this.SetBurnVar("LT_BUILD", model.BuildConfiguration);
            this.SetBurnVar("LT_PRODUCTS", this.model.SelectedProductsToID);
            this.SetBurnVar("LT_VERSION", model.MyVersion.ToString());
            this.SetBurnVar("LT_SVN_VERSION", "5639:5642");
        }
    }
}
