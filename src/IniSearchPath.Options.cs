/*
 * Lists three location kinds: install directory, all users, custom.
 */
namespace CustomBA
{
    public partial class IniSearchPath
    {
        public enum Options
        {
            installdir,
            allusers,
            custom
        }
    }
}
