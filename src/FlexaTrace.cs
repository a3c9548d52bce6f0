/*
 * Finds a separately installed program through its InstallDir registry value, launches its
 * executable and reads the CentralDir setting from ftrace.ini in that directory. GetInstallDir
 * feeds both Start and GetCentralDir. When the directory value is blank, Start does nothing and
 * GetCentralDir returns "".
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace CustomBA
{
    public static class FlexaTrace
    {
        private const string REG_BASE = "HKEY_LOCAL_MACHINE\\Software\\RalnoRix Associates";
        public const string REG = REG_BASE + "\\FlexaTrace";
        /// <summary>
        /// Relative to HKEY_LOCAL_MACHINE: one subkey per extension, whose "Name" value is the
        /// printer that extension's ticket data is sent to.
        /// </summary>
        public const string RegKeyRedirectedPrinters = "Software\\RalnoRix Associates\\FlexaTrace\\RedirectedPrinters";
        private const string REG_INSTALLDIR = "InstallDir";

        public const string FT_INIFILE = "ftrace.ini";
        private const string INI_SECTION = "FlexaTrace";
        private const string INI_CENTRALDIR = "CentralDir";

        private const string EXE = "ftrace.exe";

        public static string GetInstallDir()
        {
            return Convert.ToString(Registry.GetValue(REG, REG_INSTALLDIR, ""));
        }

        /// <summary>
        /// Starts ftrace.exe only when the install directory is set and the file exists, and uses
        /// that directory as the working directory; otherwise it returns silently. UseShellExecute
        /// set to false runs the file directly.
        /// </summary>
        public static void Start()
        {
            var dir = GetInstallDir();
            if (dir != "")
            {
                var exe = Path.Combine(dir, EXE);
                if (File.Exists(exe))
                {
                    var p = new Process
                    {
                        StartInfo =
                        {
                            WorkingDirectory = dir,
                            FileName = exe,
                            Arguments = "",
                            ErrorDialog = true,
                            WindowStyle = ProcessWindowStyle.Normal,
                            UseShellExecute = false
                        }
                    };

                    p.Start();
                    // Dispose releases only this Process object's handle; the started program
                    // keeps running.
                    p.Dispose();
                }
            }
        }

        public static bool IsInstalled()
        {
            return Registry.GetValue(REG, REG_INSTALLDIR, "") != null;
        }

        /// <summary>
        /// Returns "" without touching the file system when no install directory is recorded;
        /// otherwise IniFile.Read gives "" for a missing file or key.
        /// </summary>
        public static string GetCentralDir()
        {
            var dir = GetInstallDir();
            if (dir == "") return "";

            var ini = new IniFile(Path.Combine(dir, FT_INIFILE));
            return ini.Read(INI_SECTION, INI_CENTRALDIR);
        }
    }
}
