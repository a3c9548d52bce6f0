/*
 * Progress page for the applying state, with Back and Next both disabled. It exposes the parent's
 * ProgressText and ProgressInt, and re-raises PropertyChanged for just those two names when the
 * parent raises them, so bindings on this page update while the parent does the work.
 */
using System.ComponentModel;

namespace CustomBA.Models
{
    /// <summary>
    /// Product progress information
    /// </summary>
    internal class ProgressModel : PageModel
    {
        public ProgressModel(MainModel parent) : base(parent)
        {
            this.State = MainModel.InstallState.Applying;
            parent.PropertyChanged += new PropertyChangedEventHandler(ParentModel_PropertyChanged);
        }

        void ParentModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other parent property are not forwarded.
            if (e.PropertyName == "ProgressText" || e.PropertyName == "ProgressInt")
            {
                NotifyPropertyChanged(e.PropertyName);
            }
        }

        public override bool CanGoBack()
        {
            return false;
        }

        public override bool CanGoNext()
        {
            return false;
        }

        public string ProgressText
        {
            get { return Parent.ProgressText; }
        }

        public int ProgressInt
        {
            get { return Parent.ProgressInt; }
        }

        public override string GetTitle()
        {
            if (Parent.InstallMode== EnumInstallMode.uninstall)
                return "Uninstalling";
            return "Installing";
        }
    }
}
