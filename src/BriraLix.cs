/*
 * Answers install-state questions by reading values under HKEY_LOCAL_MACHINE registry keys for the
 * client, the manager and a separate editor product. Registry.GetValue returns null when the key
 * itself is absent, and Convert.ToString turns that null into an empty string. So the string
 * getters return "" rather than null, and the Is*Installed checks treat a missing key, a missing
 * value and a blank value all as not installed.
 */
using System;
using Microsoft.Win32;

namespace CustomBA
{
    public static class BriraLix
    {
        private const string REG_BASE = "HKEY_LOCAL_MACHINE\\Software\\RalnoRix Associates";
        public const string REG_LT_EXE = REG_BASE + "\\BriraLix";
        public const string REG_LT_MAN = REG_BASE + "\\BriraLix Manager";
        private const string REG_INSTALLDIR = "InstallDir";

        private const string REG_EDITOR_BASE = "HKEY_LOCAL_MACHINE\\Software\\Velrevia\\BriralixONE Designer";
        private const string REG_EDITOR_EXE = "Exe";

        public const string REG_INISEARCHPATH = "IniSearchPath";
        public const string REG_EXTENSIONS = "Extensions";
        public const string REG_USEPRACTICESPECIFICINIFILES = "UsePracticeSpecificIniFiles";
        public const bool DEFAULT_USEPRACTICESPECIFICINIFILES = false;

        public const string LT_INIFILE = "ltrace.ini";
        public const string INI_SECTION_BRIRALIX = "BriraLix";
        public const string INI_DBLOCATION = "DBLocation";
        public const string INI_SITEID = "SiteID";
        public const string INI_LABELSDIR = "LabelsDir";

        public static bool UsePracticeSpecificIniFiles()
        {
            // Passes the stored text and the default false to Util.Str2Bool; when the key is
            // absent, Util.Str2Bool receives an empty string.
            return Util.Str2Bool(Convert.ToString(Registry.GetValue(REG_LT_EXE, REG_USEPRACTICESPECIFICINIFILES, "")), DEFAULT_USEPRACTICESPECIFICINIFILES);
        }

        public static string GetClientInstallDir()
        {
            return Convert.ToString(Registry.GetValue(REG_LT_EXE, REG_INSTALLDIR, ""));
        }

        public static string GetManagerInstallDir()
        {
            return Convert.ToString(Registry.GetValue(REG_LT_MAN, REG_INSTALLDIR, ""));
        }

        public static bool IsClientInstalled()
        {
            return !String.IsNullOrWhiteSpace(Convert.ToString(Registry.GetValue(REG_LT_EXE, REG_INSTALLDIR, "")));
        }

        public static bool IsManagerInstalled()
        {
            return !String.IsNullOrWhiteSpace(Convert.ToString(Registry.GetValue(REG_LT_MAN, REG_INSTALLDIR, "")));
        }

        public static bool IsEditorInstalled()
        {
            // The editor is detected by its Exe value under its own key, not by an InstallDir
            // value.
            return !String.IsNullOrWhiteSpace(Convert.ToString(Registry.GetValue(REG_EDITOR_BASE, REG_EDITOR_EXE, "")));
        }

        public static bool TryGetExtensions(out string extensions)
        {
            // A null default lets a missing value be told apart from an empty one: only a missing
            // key or value returns false, while an existing empty value returns true with
            // extensions set to "".
            var o = Registry.GetValue(REG_LT_EXE, REG_EXTENSIONS, null);
            if (o == null)
            {
                extensions = "";
                return false;
            }

            extensions = Convert.ToString(o);
            return true;
        }
    }
}
