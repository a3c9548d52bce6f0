/*
 * Builds the result page shown after the run, and only in full display mode. The parent's
 * FinalResult chooses the title and the main message. The parent's BurnErrors and BurnWarnings
 * lists supply the counts worded into FinishedText as well as the newline-joined ErrorText and
 * WarningText. Those two texts are built on first read and cached, so they reflect the lists as
 * they stood at that moment. NotExecutedMessage, when set, replaces the default not-run message.
 */
using System;
using System.Linq;
using System.Text;

namespace CustomBA.Models
{
    /// <summary>
    /// Shows the outcome of the installation
    /// </summary>
    internal class FinishedModel : PageModel
    {
        /// <summary>
        /// A public field read only for the NotExecuted result; a null or whitespace value falls
        /// back to the generic message.
        /// </summary>
        public string NotExecutedMessage;

        public FinishedModel(MainModel parent)
            : base(parent)
        {
            this.State = MainModel.InstallState.Finished;
        }

        public override bool CanGoNext()
        {
            return true;
        }

        public override bool CanGoBack()
        {
            return false;
        }

        public override bool IsVisible()
        {
            return Parent.Display == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.Display.Full;
        }

        public override string GetTitle()
        {
            // The three success kinds share one title, user exit and not-executed both read as
            // cancelled, and both failure kinds read as unsuccessful; any other result gives an
            // empty title.
            switch (Parent.FinalResult)
            {
                case Enums.BurnResult.Success:
                case Enums.BurnResult.SuccessRebootInitiated:
                case Enums.BurnResult.SuccessRebootRequired:
                    return "Finished Successfully";
                case Enums.BurnResult.UserExit:
                case Enums.BurnResult.NotExecuted:
                    return "Cancelled";
                case Enums.BurnResult.Failure:
                case Enums.BurnResult.ErrorFailNoActionReboot:
                    return "Finished Unsuccessfully";
            }
            return "";
        }

        private string m_errorText;
        public string ErrorText
        {
            get
            {
                // Null marks "not yet computed"; an empty result is cached as "" so the join runs
                // at most once.
                if (m_errorText == null)
                {
                    // Errors are listed after a success too, where FinishedText announces them.
                    if (this.Parent.FinalResult == Enums.BurnResult.Success || this.Parent.FinalResult == Enums.BurnResult.Failure)
                    {
                        m_errorText = String.Join("\n", this.Parent.BurnErrors);
                    }
                    else
                    {
                        m_errorText = "";
                    }
                }
                return m_errorText;
            }
        }

        public bool HasBurnErrors
        {
            get
            {
                // Depends on ErrorText, so for results other than Success and Failure it stays
                // false even when errors were recorded.
                return !String.IsNullOrEmpty(ErrorText);
            }
        }

        private string m_warningText;
        public string WarningText
        {
            get
            {
                // Unlike ErrorText, warnings are joined for every result; an empty list gives an
                // empty string, and HasBurnWarnings is then false.
                if (m_warningText == null)
                    m_warningText = String.Join("\n", this.Parent.BurnWarnings);

                return m_warningText;
            }
        }

        public bool HasBurnWarnings
        {
            get
            {
                return !String.IsNullOrEmpty(WarningText);
            }
        }

        public string FinishedText
        {
            get
            {
                switch (Parent.FinalResult)
                {
                    case Enums.BurnResult.Success:
                        // Builds one sentence from the mode and the counts. Example: an install
                        // with 1 error and 2 warnings gives the product name followed by " has
                        // been installed successfully but with the following error and the
                        // following 2 warnings:".
                        StringBuilder sb = new StringBuilder();
                        sb.Append("BriralixONE");
                        // Only upgrade and uninstall have their own wording; every other mode,
                        // repair included, is reported as installed.
                        switch (this.Parent.InstallMode)
                        {
                            case EnumInstallMode.upgrade:
                                sb.Append(" has been upgraded successfully");
                                break;
                            case EnumInstallMode.uninstall:
                                sb.Append(" has been uninstalled");
                                break;
                            default:
                                sb.Append(" has been installed successfully");
                                break;

                        }
                        if (Parent.BurnErrors.Count > 0)
                        {
                            sb.Append(" but with the ");

                            if (Parent.BurnErrors.Count == 1)
                                sb.Append("following error");
                            else
                                sb.AppendFormat("following {0} errors", Parent.BurnErrors.Count);
                        }

                        if (Parent.BurnWarnings.Count > 0)
                        {
                            // The joining word depends on whether an error clause has already been
                            // written.
                            if (Parent.BurnErrors.Count == 0)
                                sb.Append(" but with the ");
                            else
                                sb.Append(" and the ");

                            if (Parent.BurnWarnings.Count == 1)
                                sb.Append("following warning");
                            else
                                sb.AppendFormat("following {0} warnings", Parent.BurnWarnings.Count);
                        }
                        // A colon introduces the error and warning lists shown below the sentence;
                        // with none, the sentence ends with a full stop.
                        if (Parent.BurnWarnings.Count > 0 || Parent.BurnErrors.Count > 0)
                            sb.Append(":");
                        else
                            sb.Append(".");
                        return sb.ToString();
                    case Enums.BurnResult.UserExit:
                        return "The installer has been exited by the user.";
                    case Enums.BurnResult.Failure:
                        // Recorded errors take priority over the status-code check below, and a
                        // single error gets singular wording.
                        if (Parent.BurnErrors.Count > 0)
                        {
                            if (Parent.BurnErrors.Count == 1)
                                return "An error occurred during installation:";
                            else
                                return String.Format("The following {0} errors occurred during installation:", Parent.BurnErrors.Count);
                        }
                        // The longer administrative-privileges advice is returned only for this
                        // one ApplyStatus value, and only when no errors were recorded.
                        if (Parent.ApplyStatus == -2147024891)
                        {
                            return "An error occurred during installation.\n\nYou do not appear to have administrative privileges.\n\nIf User Account Control is disabled then either change it to \"Default\" (this may not be possible if you do not have administrative privileges) or run this installer using administrative credentials by holding down the Shift key, right-clicking on this installer in Windows Explorer, and selecting \"Run as different user\".";
                        }
                        return "An error occurred during installation.";

                    case Enums.BurnResult.ErrorFailNoActionReboot:
                        return "The installer did not run because a system reboot is pending.";
                    case Enums.BurnResult.NotExecuted:
                        if (!String.IsNullOrWhiteSpace(this.NotExecutedMessage))
                            return this.NotExecutedMessage;
                        return "The installer did not run.";
                    case Enums.BurnResult.SuccessRebootInitiated:
                        return "The installer will now reboot the machine to complete the installation.";
                    case Enums.BurnResult.SuccessRebootRequired:
                        return "The machine must be rebooted to complete the installation.";
                };
                // Any result with no case above produces an empty message.
                return "";
            }
        }
    }
}
