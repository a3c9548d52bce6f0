/*
 * Raises PropertyChanged for IniSearchPath; the default empty name signals that every property
 * changed.
 */
using System.ComponentModel;

namespace CustomBA
{
    public partial class IniSearchPath
    {
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
