/*
 * Represents one installable extension for list binding. The constructor reads every fixed
 * attribute from the id through EnumExtensions: name, default printer name, mandatory flag,
 * required features, sort order and recommendation. It also keeps the parent model, which it asks
 * through IsVisionOnly. Checked combines the mandatory flag, an explicit user choice and the
 * recommendation, and Reset discards the user choice.
 */
using System;
using System.ComponentModel;

namespace CustomBA.Models
{
    /// <summary>
    /// An extension that can be selected for installation
    /// </summary>
    public class Extension : INotifyPropertyChanged
    {
        string owner;
        MainModel Parent;
        Enums.Extensions m_id;
        string m_name;
        /// <summary>
        /// Both fields are nullable so that null means "no value given"; a null m_checked means the
        /// user has not chosen, and Checked then falls back to Recommended.
        /// </summary>
        bool? m_recommended;
        bool? m_checked;
        string m_printerName = "";

        public Extension(MainModel _model, Enums.Extensions id, string _owner)
        {
            m_id = id;
            m_name = EnumExtensions.ToName(id);
            m_printerName = EnumExtensions.ToPrinterName(id);
            owner = _owner;
            Mandatory = EnumExtensions.ToMandatory(id);
            Requires = EnumExtensions.ToRequires(id);
            Order = EnumExtensions.ToOrder(id);
            m_recommended = EnumExtensions.ToRecommended(id);
            Parent = _model;
        }

        public Enums.Extensions ID
        {
            get
            {
                return m_id;
            }
        }

        public int Order { get; private set; }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public string PrinterName
        {
            get
            {
                return m_printerName;
            }
            set
            {
                if (value != m_printerName)
                {
                    m_printerName = value;
                    NotifyPropertyChanged("PrinterName");
                }
            }
        }

        /// <summary>
        /// Setting the choice back to null makes Checked follow Mandatory and Recommended again.
        /// </summary>
        public void Reset()
        {
            m_checked = null;
        }

        public bool Recommended
        {
            get
            {
                // An extension that requires the flexatrace feature is never recommended while the
                // parent reports IsVisionOnly, whatever its stored value; in every other case a
                // null recommendation counts as false.
                if ((Requires & Enums.Features.flexatrace) == Enums.Features.flexatrace && Parent.IsVisionOnly())
                {
                    return false;
                }
                return m_recommended.GetValueOrDefault(false);
            }
            private set
            {
                if (value != m_recommended)
                {
                    m_recommended = value;
                }
            }
        }

        public bool Mandatory { get; private set; }

        public Enums.Features Requires { get; private set; }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public bool Checked
        {
            get
            {
                // Mandatory wins, then an explicit choice, then Recommended. Example: not
                // mandatory, m_checked null and Recommended true gives true; after Checked is set
                // to false it gives false.
                return Mandatory || m_checked.GetValueOrDefault(Recommended);
            }
            set
            {
                // The comparison is against the nullable field, so the first set after a Reset
                // always stores and notifies, even when it equals the recommended value.
                if (value != m_checked)
                {
                    m_checked = value;
                    NotifyPropertyChanged("Checked");
                }
            }
        }

        public bool CanChangeChecked
        {
            get
            {
                return !Mandatory;
            }
        }

        private void LogMessage(String msg)
        {
            Parent.LogMessage(String.Format("Extension {0} ({1}) : {2}", ID, owner, msg));
        }
    }
}
