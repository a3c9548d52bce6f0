using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace CustomBA.Models
{
    /// <summary>
    /// One package of the bundle, named by its Enums.Products member, which is also its package
    /// id. Subclasses override where a product is detected, requested or summarised differently.
    /// </summary>
    public class Product : INotifyPropertyChanged
    {
        protected MainModel model;

        /// <summary>
        /// A permanent product is never removed, not even on uninstall.
        /// </summary>
        protected bool permanent;

        public Product(MainModel _model, Enums.Products id)
        {
            model = _model;
            ID = id;
        }

        public Enums.Products ID { get; private set; }

        public string Name
        {
            get { return ID.ToName(); }
        }

        /// <summary>
        /// The state the engine detected for the package; Unknown until detection reports it.
        /// </summary>
        public PackageState PackageState { get; set; } = PackageState.Unknown;

        /// <summary>
        /// The version of the installed MSI that detection found, or null when unknown.
        /// </summary>
        public Version InstalledVersion { get; set; }

        /// <summary>
        /// The MSI features that detection found installed.
        /// </summary>
        public List<string> InstalledFeatures { get; } = new List<string>();

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        bool m_checked;
        /// <summary>
        /// The tick on the products page: the product is chosen for installation.
        /// </summary>
        public bool Checked
        {
            get { return m_checked; }
            set
            {
                if (value != m_checked)
                {
                    m_checked = value;
                    NotifyPropertyChanged("Checked");
                }
            }
        }

        /// <summary>
        /// Whether the tick box on the products page can be changed.
        /// </summary>
        public bool Enabled
        {
            get { return GetEnabled(); }
        }

        /// <summary>
        /// Required and installed products stay ticked, so their tick box is locked.
        /// </summary>
        protected virtual bool GetEnabled()
        {
            return !Required && !IsInstalled();
        }

        public virtual bool IsVisible()
        {
            return true;
        }

        public virtual bool IsInstalled()
        {
            return PackageState == PackageState.Present;
        }

        public virtual string[] GetFeatures()
        {
            return InstalledFeatures.ToArray();
        }

        /// <summary>
        /// A required product is installed whether or not it is ticked.
        /// </summary>
        public virtual bool Required
        {
            get { return false; }
        }

        protected virtual RequestState GetPresentState()
        {
            return RequestState.Present;
        }

        public virtual RequestState GetRequestState()
        {
            switch (model.InstallMode)
            {
                case EnumInstallMode.install:
                case EnumInstallMode.add_ltdata:
                case EnumInstallMode.upgrade:
                case EnumInstallMode.auto_upgrade:
                case EnumInstallMode.reinstall_ltdata:
                    return (Checked || Required) ? GetPresentState() : RequestState.None;
                case EnumInstallMode.repair:
                    return IsInstalled() ? RequestState.Repair : RequestState.None;
                case EnumInstallMode.uninstall:
                    return permanent ? RequestState.None : RequestState.Absent;
                default:
                    // check_update and download_update install nothing.
                    return RequestState.None;
            }
        }

        public bool ToBeInstalled()
        {
            var state = GetRequestState();
            return state == RequestState.Present || state == RequestState.Repair;
        }

        public bool IsFirstTimeInstall()
        {
            return ToBeInstalled() && !IsInstalled();
        }

        public virtual void GetSummary(StringBuilder sb)
        {
            if (ToBeInstalled())
            {
                if (!IsInstalled())
                    sb.AppendFormat("Install {0}\n", Name);
                else if (GetRequestState() == RequestState.Repair)
                    sb.AppendFormat("Repair {0}\n", Name);
                else
                    sb.AppendFormat("Update {0}\n", Name);
            }
            else if (GetRequestState() == RequestState.Absent && IsInstalled())
            {
                sb.AppendFormat("Remove {0}\n", Name);
            }
        }

        /// <summary>
        /// Hands the choices made on the pages to this product's package just before it runs.
        /// </summary>
        public virtual void ExecutePackageBegin()
        {
            LogMessage("ExecutePackageBegin");
            switch (ID)
            {
                case Enums.Products.client:
                    SetBurnVar("LT_INSTALLDIR", model.LTClientDir.TrimEnd('\\'));
                    SetBurnVar("LT_EXTENSIONS", String.Join(",", model.ClientExtensions.Where(e => e.Checked && model.IsValidClientExtension(e.ID)).Select(e => e.ID)));
                    foreach (var e in model.ClientExtensions.Where(e => e.ID.ToPrinterName() != ""))
                    {
                        SetBurnVar("LT_PRINTER_" + e.ID.ToString().ToUpperInvariant(), e.PrinterName);
                    }
                    SetBurnVar("LT_INISEARCHPATH", model.IniSearchPath.PathForRegistry);
                    break;
                case Enums.Products.central:
                    SetBurnVar("LT_CENTRAL_ID", model.CentralID);
                    SetBurnVar("LT_SITEID", model.SiteID);
                    SetBurnVar("LT_CENTRAL_EXTENSIONS", String.Join(",", model.CentralExtensions.Where(e => e.Checked).Select(e => e.ID)));
                    SetBurnVar("LT_CLINICAL_SYSTEMS", String.Join(",", model.ClinicalSystems.Values.Where(c => c.Checked).Select(c => c.ID)));
                    SetBurnVar("LT_PRINTER_NAME", model.PrinterDefaults.Name);
                    SetBurnVar("LT_PRINTER_DENSITY", model.PrinterDefaults.Density.ToString());
                    SetBurnVar("LT_PRINTER_TYPE", model.PrinterDefaults.Type);
                    break;
            }
        }

        public virtual void ExecutePackageComplete()
        {
            LogMessage("ExecutePackageComplete");
        }

        protected void SetBurnVar(string name, string value)
        {
            model.SetBurnVar(name, value);
        }

        protected static string BoolToBurnVar(bool b)
        {
            return b ? "1" : "0";
        }

        protected void LogMessage(string msg)
        {
            model.LogMessage(String.Format("Product {0} : {1}", ID, msg));
        }
    }
}
