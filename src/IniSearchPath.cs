/*
 * Models where INI files are searched for: a path that may hold placeholder tokens, plus an Option
 * saying whether it matches one of two fixed locations or is custom. Setting Path expands the
 * tokens and picks the Option. The Path getter then returns the fixed string for installdir or
 * allusers and the stored text only for custom. Both setters end in ValidatePath, which raises
 * PropertyChanged for Path.
 */
using System;
using System.ComponentModel;
using CustomBA.Models;
using Microsoft.Win32;

namespace CustomBA
{
    public partial class IniSearchPath : INotifyPropertyChanged
    {
        private IniSearchPathOptions m_option;
        private string m_path;

        private MainModel model;

        public IniSearchPath()
        {
        }

        /// <summary>
        /// Set model before Path, because the setter calls Expand, which reads model.LTClientDir.
        /// Since m_path starts null, this assignment always runs the setter, and the expansion
        /// match selects installdir.
        /// </summary>
        public IniSearchPath(MainModel _model) : this()
        {
            model = _model;
            Path = "%LT_INSTALLDIR%";
        }

        public string Expand(string path)
        {
            // Replaces the tokens case-insensitively, then expands ordinary environment variables.
            // Trimming the trailing backslash means "%LT_INSTALLDIR%\x" with a client directory of
            // "C:\LT\" becomes "C:\LT\x", not "C:\LT\\x".
            return Environment.ExpandEnvironmentVariables(
                Util.ReplaceCaseInsensitive(
                Util.ReplaceCaseInsensitive(
                Util.ReplaceCaseInsensitive(
                Util.ReplaceCaseInsensitive(
                Util.ReplaceCaseInsensitive(
                Util.ReplaceCaseInsensitive(
                Util.ReplaceCaseInsensitive(path,
                "%LT_INSTALLDIR%", model.LTClientDir.TrimEnd('\\')),
                "%FT_INSTALLDIR%", model.LTClientDir.TrimEnd('\\')),
                "%CSIDL_COMMON_APPDATA%", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)),
                "%CSIDL_LOCAL_APPDATA%", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)),
                "%CSIDL_APPDATA%", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)),
                "%WINDIR%", Environment.GetFolderPath(Environment.SpecialFolder.Windows)), 
                "%QT_WINDIR%", Environment.GetFolderPath(Environment.SpecialFolder.Windows)));
        }

        public IniSearchPathOptions Option
        {
            get { return m_option; }
            set
            {
                // Only a real change notifies; ValidatePath then notifies Path as well, because
                // the Path getter depends on Option.
                if (value != m_option)
                {
                    m_option = value;
                    NotifyPropertyChanged("Option");
                    ValidatePath();
                }
            }
        }

        public string Path
        {
            get
            {
                switch (Option)
                {
                    case IniSearchPathOptions.installdir:
                        return "%LT_INSTALLDIR%";
                    case IniSearchPathOptions.allusers:
                        return "%CSIDL_COMMON_APPDATA%\\Velrevia\\BriraLix";
                    case IniSearchPathOptions.custom:
                        return m_path;
                    default:
                        return m_path;
                }
            }
            set
            {
                // Example: with LTClientDir "C:\LT\", the value "c:\lt" expands equal, ignoring
                // case, to the expanded %LT_INSTALLDIR%, so installdir is selected and the getter
                // returns "%LT_INSTALLDIR%" rather than the typed text.
                if (value != m_path)
                {
                    m_path = value;

                    if (m_path.Trim() == "") { Option = IniSearchPathOptions.installdir; }
                    else
                    {
                        var expanded = Expand(m_path);

                        if (String.Equals(expanded, Expand("%LT_INSTALLDIR%"), StringComparison.OrdinalIgnoreCase))
                        {
                            Option = IniSearchPathOptions.installdir;
                        }
                        else if (String.Equals(expanded, Expand("%CSIDL_COMMON_APPDATA%\\Velrevia\\BriraLix"), StringComparison.OrdinalIgnoreCase))
                        {
                            Option = IniSearchPathOptions.allusers;
                        }
                        else Option = IniSearchPathOptions.custom;
                    }

                    // Runs even when Option is unchanged, so Path listeners hear of every new
                    // value.
                    ValidatePath();
                }
            }
        }

        private void ValidatePath()
        {
            if (Option == IniSearchPathOptions.custom)
            {
                // A custom path may list several entries split by ';'; only the first entry, once
                // expanded, must be rooted.
                var toks = m_path.Split(';');
                if (!System.IO.Path.IsPathRooted(Expand(toks[0]))) { throw new Exception("The path must be absolute."); }
            }
            NotifyPropertyChanged("Path");
        }


        public string ExpandedPath { get { return Expand(Path); } }

        public string PathForRegistry
        {
            get
            {
                // Stores the Windows directory as the %QT_WINDIR% token when Util.PathsEqual
                // matches it; any other Path is returned unexpanded.
                if (Util.PathsEqual(Path, Util.GetWindowsDirectory()))
                {
                    return "%QT_WINDIR%";
                }
                return Path;
            }
        }

        /// <summary>
        /// "D:\a;D:\b" gives "D:\a".
        /// </summary>
        public string BasePath { get { return Path.Split(';')[0]; } }

        public string BaseExpandedPath { get { return Expand(BasePath); } }

        public void Read(IniFile ini)
        {
            // A missing key reads as "", which the setter turns into installdir.
            Path = ini.Read("Install", "IniSearchPath");
        }
    }
}
