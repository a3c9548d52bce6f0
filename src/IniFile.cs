/*
 * Wraps the Win32 private-profile functions to read, write and delete values in one INI file,
 * whose path is fixed at construction and passed to every call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace CustomBA
{
    public class IniFile
    {
        // WritePrivateProfileString
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);

        // GetPrivateProfileString
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, [In, Out] Char[] lpReturnedString, int Size, string FilePath);

        private readonly string Path;

        //ctor
        public IniFile(string IniPath)
        {
            // FullName resolves a relative path against the current directory at construction
            // time; given a bare file name, the profile functions would look in the Windows
            // directory instead.
            Path = new FileInfo(IniPath).FullName;
        }


        /// <summary>
        /// Reads into a 1024-char buffer, so values longer than 1023 characters come back
        /// truncated; a missing key or file gives "".
        /// </summary>
        public string Read(string Section, string Key)
        {
            var s = new Char[1024];
            var i = GetPrivateProfileString(Section, Key, "", s, 1024, Path);
            return new string(s, 0, i);
        }


        public void Write(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, Path);
        }

        public void Write(string Section, String key, int Value)
        {
            WritePrivateProfileString(Section, key, Value.ToString(), Path);
        }


        /// <summary>
        /// A null value makes WritePrivateProfileString remove the key; DeleteSection passes a null
        /// key, which removes the whole section.
        /// </summary>
        public void DeleteKey(String Section, String Key)
        {
            Write(Section, Key, null);
        }

        public void DeleteSection(String Section)
        {
            Write(Section, null, null);
        }

        /// <summary>
        /// A key that exists but holds an empty value counts as absent.
        /// </summary>
        public Boolean KeyExists(String Section, String Key)
        {
            return Read(Section, Key).Length > 0;
        }

        public String[] ReadSections()
        {
            var max = 1024; // the starting size of our destination buffer
            var inc = 1024; // the amount by which we will resize the dest buffer if it's too small
            const int limit = 1024000; // don't go over a megabyte

            while (max < limit)
            {
                var s = new Char[max];

                var i = GetPrivateProfileString(null, null, "", s, max, Path);

                if (i == 0) //If 0, there are no section headers
                {
                    return null;
                }

                // With a null section and key, the call returns all section names separated by
                // null characters. A return of max - 2 means the names were truncated, so the
                // buffer grows by 1024 and the read repeats until the limit, after which null is
                // returned.
                if (i == max - 2) // there are more sections, but we didn't have enough room
                {
                    max += inc;
                }
                else
                {
                    var r = new string(s, 0, i);
                    return r.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            return null;
        }
    }
}
