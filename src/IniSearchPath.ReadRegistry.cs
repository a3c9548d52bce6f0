/*
 * Loads the INI search path from the client registry key and falls back to the manager key when
 * the client key is absent, assigning the result through the Path setter.
 */
using Microsoft.Win32;

namespace CustomBA
{
    public partial class IniSearchPath
    {
        public bool ReadFromRegistry()
        {
            var o = Registry.GetValue(BriraLix.REG_LT_EXE, BriraLix.REG_INISEARCHPATH, "");
            if (o != null)
            {
                this.Path = o.ToString();
                return true;
            }

            o = Registry.GetValue(BriraLix.REG_LT_MAN, BriraLix.REG_INISEARCHPATH, "");
            if (o != null)
            {
                this.Path = o.ToString();
                return true;
            }

            return false;
        }
    }
}
