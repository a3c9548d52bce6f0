/*
 * Holds one selectable clinical system for binding. The id is fixed at construction, and its
 * display name is taken once from the id's ToName. Checked is the only state that changes, and it
 * raises PropertyChanged when it does.
 */
using System;
using System.ComponentModel;
namespace CustomBA.Models
{
    /// <summary>
    /// Represents clinical systems (Vision, EMIS etc) that can be associated with clients
    /// </summary>
    public class ClinicalSystem : INotifyPropertyChanged
    {
        Enums.ClinicalSystems m_id;
        string m_name;

        public ClinicalSystem(Enums.ClinicalSystems id)
        {
            m_id = id;
            m_name = id.ToName();
        }

        public Enums.ClinicalSystems ID
        {
            get
            {
                return m_id;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when a handler is attached; the name passed must match the bound
        /// property, as with "Checked".
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        bool m_checked = false;
        public bool Checked
        {
            get
            {
                return m_checked;
            }
            set
            {
                // An unchanged value is neither stored nor announced, so setting the same value
                // twice raises no event.
                if (value != m_checked)
                {
                    m_checked = value;
                    NotifyPropertyChanged("Checked");
                }
            }
        }
    }
}
