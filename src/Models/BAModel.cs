using CustomBA.Models;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;

namespace CustomBA.Models
{
    /// <summary>
    /// This is the main data model that contains all of the 
    /// state for setup.
    /// </summary>
    public class BAModel
    {
        /// <summary>
        /// Window handle passed to Apply; it stays IntPtr.Zero until SetWindowHandle is called.
        /// </summary>
        IntPtr hwnd;
        const string BurnBundleVersionVariable = "WixBundleVersion";
        System.Version version;

        public CustomBootstrapperApp BootstrapperApplication { get; private set; }

        /// <summary>
        /// This is the main constructor.  Controls are set to their defaults here.
        /// </summary>
        public BAModel()
        {
            // Parameterless form leaves BootstrapperApplication null, so Dispatcher, Command,
            // PlanAction and ApplyAction throw; only LogMessage and Version check for null.
            this.BootstrapperApplication = null;
            this.hwnd = IntPtr.Zero;
        }

        public BAModel(CustomBootstrapperApp ba)
        {
            this.BootstrapperApplication = ba;
            this.hwnd = IntPtr.Zero;
        }

        public Dispatcher Dispatcher
        {
            get
            {
                return BootstrapperApplication.Dispatcher;
            }
        }

        /// <summary>
        /// This is the bootstrapper command line
        /// </summary>
        public Command Command
        {
            get
            {
                return this.BootstrapperApplication.Command;
            }
        }

        public void SetWindowHandle(Window view)
        {
            // The handle only exists once the window has been shown, so call this after the view
            // is loaded and before ApplyAction.
            hwnd = new WindowInteropHelper(view).Handle;
        }

        /// <summary>
        /// Tells the bootstrapper to plan an action (eg Install)
        /// </summary>
        public void PlanAction(LaunchAction action)
        {
            BootstrapperApplication.Engine.Plan(action);
        }

        /// <summary>
        /// Tells the bootstrapper to execute an action
        /// </summary>
        public void ApplyAction()
        {
            BootstrapperApplication.Engine.Apply(hwnd);
        }

        /// <summary>
        /// Logs a message
        /// </summary>
        public void LogMessage(string msg)
        {
            if (this.BootstrapperApplication != null)
            {
                BootstrapperApplication.Engine.Log(LogLevel.Standard, msg);
            }
        }
        /// <summary>
        /// Gets the setup version
        /// </summary>
        public Version Version
        {
            get
            {
                // The version is read once and cached; later calls return the same instance.
                if (this.version == null)
                {
                    if (this.BootstrapperApplication == null)
                    {
                        this.version = new Version("1.0.0.0");
                    }
                    else
                    {
                        this.version = this.BootstrapperApplication.Engine.VersionVariables[BAModel.BurnBundleVersionVariable];
                    }
                }
                return version;
            }
        }
    }
}
