/*
 * Supplies fixed finished-page text for design-time use: the constructor sets FinishedText, two
 * newline-separated warnings and two errors, so HasWarningText and HasErrorText are both true.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;
using System.Web.Script.Serialization;

namespace CustomBA.MockData
{
    public class MockFinishedModel
    {
        public string FinishedText { get; private set; }
        public string WarningText { get; private set; }
        public string ErrorText { get; private set; }
        /// <summary>
        /// Null, empty or whitespace-only text gives false; HasErrorText follows the same rule for
        /// ErrorText.
        /// </summary>
        public bool HasWarningText
        {
            get
            {
                return !String.IsNullOrWhiteSpace(WarningText);
            }
        }
        public bool HasErrorText
        {
            get
            {
                return !String.IsNullOrWhiteSpace(ErrorText);
            }
        }

        public MockFinishedModel()
        {
            this.FinishedText = "The Central installer has finished but with the following 2 errors:";
            this.WarningText = "Warning 1\nWarning 2";
            this.ErrorText= "Error 1\nError 2";
        }
    }
}
