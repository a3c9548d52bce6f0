/*
 * Base for wizard page models. Each page keeps the main model, raises property-change events for
 * binding, and answers navigation and visibility questions, which all default to true. When a page
 * becomes active, OnActivate copies its State into the main model.
 */
using System;
using System.ComponentModel;

namespace CustomBA.Models
{
    public abstract class PageModel : INotifyPropertyChanged
    {
        public MainModel Parent { get; private set; }

        public bool IsUAC { get; protected set; }

        /// <summary>
        /// Defaults to Ready; subclasses such as IntroModel set a different value in their
        /// constructor.
        /// </summary>
        public MainModel.InstallState State { get; protected set; } = MainModel.InstallState.Ready;

        public PageModel(MainModel parent)
        {
            Parent = parent;
        }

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

        /// <summary>
        /// Only activation writes State; deactivation changes nothing.
        /// </summary>
        public virtual void OnActivate(bool active)
        {
            if (active)
            {
                // Write model's state to main model
                Parent.State = State;
            }
        }

        public virtual bool CanGoBack()
        {
            return true;
        }

        public virtual bool CanGoNext()
        {
            return true;
        }

        public virtual bool IsVisible()
        {
            return true;
        }

        public virtual string GetTitle()
        {
            return "Title";
        }

        protected bool IsPropertyValid(string propName)
        {
            return Parent.IsPropertyValid(propName);
        }

        protected void LogMessage(string msg)
        {
            // Prefixes the runtime type name, so messages from IntroModel read "IntroModel : ...".
            Parent.LogMessage("{0} : {1}", GetType().Name, msg);
        }

        public virtual bool HasErrors()
        {
            return false;
        }
    }
}
