using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CustomBA.Models
{
    /// <summary>
    /// Displayed if installation refuses to run because files are in use by other processes
    /// </summary>
    internal class FilesInUseModel : PageModel
    {
        /// <summary>
        /// Holds only the filtered entries from SetItems, and is cleared on every call.
        /// </summary>
        public List<string> Items { get; } = new List<string>();

        public Result Result
        {
            get
            {
                return m_result;
            }
            set
            {
                if (m_result != value)
                {
                    m_result = value;
                    NotifyPropertyChanged("Result");
                }
            }
        }

        /// <summary>
        /// Defaults to Ok until the user picks an action on the page.
        /// </summary>
        Result m_result = Result.Ok;
        Regex re_processId = new Regex(@"\(Process Id\s*:\s*\d+\) *$", RegexOptions.IgnoreCase);

        public FilesInUseModel(MainModel parent)
            : base(parent)
        {
            State = MainModel.InstallState.FilesInUse;
        }

        public void SetItems(IList<String> values)
        {
            Items.Clear();

            foreach (var value in values)
            {
                // Filter out some known values (PID and generic service names) from the list of files that
                // are in use. Apparently Windows Installer also does this, which is why they're not in the
                // array of constants sent through in the callback.
                int ignored;
                // Drops blank entries, bare numbers and entries ending in "(Process Id: n)", for
                // example "App (Process Id : 123)".
                if (!String.IsNullOrWhiteSpace(value) && !Int32.TryParse(value, out ignored) && !re_processId.IsMatch(value))
                {
                    Items.Add(value);
                    // Raised once for each added entry, not once per call.
                    NotifyPropertyChanged("Items");
                }

            }
        }

        public override bool IsVisible()
        {
            return true;
        }

        /// <summary>
        /// Back is blocked because the install is already under way when this page appears.
        /// </summary>
        public override bool CanGoBack()
        {
            return false;
        }

        public override bool CanGoNext()
        {
            return true;
        }

        public override string GetTitle()
        {
            return "Files In Use";
        }
    }
}
