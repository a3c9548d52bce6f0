/*
 * Models two installable products, an editor and a manager, for the bootstrapper's product list.
 * Both are always visible, and both check whether they are installed through BriraLix. The editor
 * adds its install directory to the summary only on a first-time install requested as Present or
 * Repair. It also hands that directory to Burn as InstallDirEditor when its package starts. The
 * manager overrides the summary, package-begin and package-complete steps with empty bodies, so
 * the base class does none of that work for it.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace CustomBA.Models
{
    public class ProductEditor : Product
    {
        public ProductEditor(MainModel _model, Enums.Products id)
            : base(_model, id)
        {
        }


        /// <summary>
        /// TrimEnd removes every trailing backslash, so "C:\Editor\\" becomes "C:\Editor".
        /// </summary>
        string InstallDir
        {
            get { return model.EditorDir.TrimEnd('\\'); }
        }

        public override bool IsVisible()
        {
            return true;
        }

        public override bool IsInstalled()
        {
            return BriraLix.IsEditorInstalled();
        }

        public override void GetSummary(System.Text.StringBuilder sb)
        {
            base.GetSummary(sb);
            if (GetRequestState() == RequestState.Present || GetRequestState() == RequestState.Repair)
            {
                if (IsFirstTimeInstall())
                {
                    sb.AppendFormat("Install into directory \"{0}\"\n", InstallDir);
                }
            }
        }

        public override void ExecutePackageBegin()
        {
            base.ExecutePackageBegin();
            model.SetBurnVar("InstallDirEditor", InstallDir);
        }
    }

    public class ProductManager : Product
    {
        public ProductManager(MainModel parent, Enums.Products id)
            : base(parent, id)
        {
        }

        /// <summary>
        /// Leaving this empty means not even the base summary text is written for the manager.
        /// </summary>
        public override void GetSummary(System.Text.StringBuilder sb)
        {
        }
        public override bool IsVisible()
        {
            return true;
        }

        public override bool IsInstalled()
        {
            return BriraLix.IsManagerInstalled();
        }

        public override void ExecutePackageBegin()
        {
        }

        public override void ExecutePackageComplete()
        {
        }
    }
}
