/*
 * Three choices, with unknown as the zero value a field gets by default.
 */
namespace CustomBA.Models
{
    public enum EnumCreateNewLTDATA { unknown, create, use_existing };
}
