using System;
using System.Text.RegularExpressions;

namespace CustomBA
{
    /// <summary>
    /// Small string, path and dialog helpers shared by the models.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Accepts "true"/"false" in any case and whole numbers, where any non-zero number is
        /// true. Anything else, including null, gives the default.
        /// </summary>
        public static bool Str2Bool(string s, bool defaultValue)
        {
            bool b;
            if (Boolean.TryParse((s ?? "").Trim(), out b))
            {
                return b;
            }

            int i;
            if (Int32.TryParse(s, out i))
            {
                return i != 0;
            }

            return defaultValue;
        }

        /// <summary>
        /// Replaces every occurrence of find, ignoring case. The replacement is taken literally.
        /// </summary>
        public static string ReplaceCaseInsensitive(string s, string find, string replacement)
        {
            return Regex.Replace(s, Regex.Escape(find), (replacement ?? "").Replace("$", "$$"), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Compares two folders ignoring case and trailing backslashes.
        /// </summary>
        public static bool PathsEqual(string a, string b)
        {
            return String.Equals((a ?? "").TrimEnd('\\'), (b ?? "").TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
        }

        public static string GetWindowsDirectory()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Windows);
        }

        /// <summary>
        /// Shows the folder dialog starting at start. Returns false, and start as the path, when
        /// the dialog is cancelled.
        /// </summary>
        public static bool BrowseForFolderDialog(string title, string start, out string path)
        {
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = title;
                dialog.SelectedPath = start ?? "";
                dialog.ShowNewFolderButton = true;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    path = dialog.SelectedPath;
                    return true;
                }
            }

            path = start;
            return false;
        }
    }
}
