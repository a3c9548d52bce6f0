/*
 * Holds what the update prompt shows: the message passed in, a fixed sentence naming the new
 * version, and the new version alongside the parent's MyVersion, which is read once in the
 * constructor; LogMessage forwards text to the parent's log unchanged.
 */
using System;
using System.Web.Script.Serialization;

namespace CustomBA.Models
{
    /// <summary>
    /// Displayed if an update is found
    /// </summary>
    public class UpdateAvailableModel
    {
        private MainModel main_model;

        public string Message { get; private set; }

        public string UpdateText { get; private set; }

        public Version NewVersion { get; private set; }

        public Version ExistingVersion { get; private set; }

        public UpdateAvailableModel(MainModel _model, Version new_version, string _message)
        {
            this.UpdateText = String.Format("There is a new version of BriralixONE available (v{0}).", new_version);
            this.Message = _message;
            this.main_model = _model;
            this.NewVersion = new_version;
            this.ExistingVersion = this.main_model.MyVersion;
        }

        public void LogMessage(String s)
        {
            this.main_model.LogMessage(s);
        }
    }
}
