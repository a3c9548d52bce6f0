/*
 * Model of the introduction page. It starts the shared install state at Initialising and lets the
 * user continue only after an install mode has been chosen.
 */
using System;
using System.Windows.Controls;
using CustomBA;
using CustomBA.Models;
using System.Windows;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace CustomBA.Models
{
    class IntroModel : PageModelAlwaysVisible
    {
        public IntroModel(MainModel parent)
            : base(parent)
        {
            State = MainModel.InstallState.Initialising;
        }

        public override bool CanGoNext()
        {
            return Parent.InstallMode != EnumInstallMode.unknown;
        }

        /// <summary>
        /// Overrides the always-visible base. The page is hidden in unit tests, upgrades,
        /// uninstalls, automatic upgrades and update checks.
        /// </summary>
        public override bool IsVisible()
        {
            if (Parent.InUnitTest)
                return false; // we don't want to display this page if this is a unit test.

            if (Parent.IsUpgrade())
                return false;

            if (Parent.Command.Action == LaunchAction.Uninstall || Parent.AutoUpgrade || Parent.InstallMode == EnumInstallMode.check_update)
                return false;
            return true;
        }

        public override string GetTitle()
        {
            return "Introduction";
        }


    }
}
