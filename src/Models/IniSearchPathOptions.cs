/*
 * Three search-path options; installdir is the zero value, so it is the default.
 */
namespace CustomBA.Models
{
    public enum IniSearchPathOptions { installdir, allusers, custom };
}
