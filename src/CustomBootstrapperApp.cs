using CustomBA.Models;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System.Windows.Threading;

[assembly: BootstrapperApplication(typeof(CustomBA.CustomBootstrapperApp))]

namespace CustomBA
{
    /// <summary>
    /// The class Burn creates from this assembly (named in BootstrapperCore.config) and runs.
    /// </summary>
    public class CustomBootstrapperApp : BootstrapperApplication
    {
        /// <summary>
        /// The dispatcher of the thread that runs the window and the model.
        /// </summary>
        public Dispatcher Dispatcher { get; private set; }

        protected override void Run()
        {
            Dispatcher = Dispatcher.CurrentDispatcher;
            var model = new MainModel(this);

            if (Command.Display == Display.Full || Command.Display == Display.Passive)
            {
                var view = new MainView { DataContext = model };
                view.Closing += (s, e) => e.Cancel = !model.Close();
                view.Show();
                model.SetWindowHandle(view);
            }

            Engine.Detect();
            Dispatcher.Run();
            Engine.Quit((int)model.FinalResult);
        }
    }
}
