/*
 * Describes the proxy package, which is hidden from the product list and required only when the
 * parent needs the emis_proxy feature. Its installed state is read once, at construction, from a
 * machine registry value. Before the package runs, its trimmed directory is passed to the bundle
 * as InstallDirEmisProxy.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using System;
using System.Text;

namespace CustomBA.Models
{
    /// <summary>
    /// Emis Proxy product
    /// </summary>
    internal class ProductEmisProxy : Product
    {
        bool m_installed;

        public ProductEmisProxy(MainModel _model, Enums.Products id)
            : base(_model, id)
        {
            // Counts as installed only if the key exists and its "installed" value converts to 1;
            // a missing key or value counts as not installed.
            using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(@"Software\Northwind Labs\QTEmisProxy"))
                this.m_installed = (reg == null) ? false : Convert.ToInt16(reg.GetValue("installed", 0)) == 1;
        }

        string InstallDir
        {
            get
            {
                return this.model.EmisProxyDir.TrimEnd('\\');
            }
        }

        public override bool IsVisible()
        {
            return false;
        }

        public override bool IsInstalled()
        {
            return this.m_installed;
        }

        public override bool Required
        {
            get
            {
                return model.RequiresFeature(Enums.Features.emis_proxy);
            }
        }

        public override void GetSummary(StringBuilder sb)
        {
            base.GetSummary(sb);
            // The directory line is added only when installing or repairing, and only on a
            // first-time install.
            if (this.GetRequestState() == RequestState.Present || this.GetRequestState() == RequestState.Repair)
            {
                if (this.IsFirstTimeInstall())
                {
                    sb.AppendFormat("Install into directory \"{0}\"\n", this.InstallDir);
                }
            }
        }

        public override void ExecutePackageBegin()
        {
            base.ExecutePackageBegin();
            model.SetBurnVar("InstallDirEmisProxy", InstallDir);
        }
    }
}
