/*
 * Install modes count up from unknown at zero, while uninstall is fixed at 100.
 */
namespace CustomBA.Models
{
    public enum EnumInstallMode { unknown, add_ltdata, install, upgrade, check_update, download_update, repair, reinstall_ltdata, auto_upgrade, uninstall = 100 };
}
