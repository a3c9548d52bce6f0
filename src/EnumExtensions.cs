/*
 * Reads metadata attributes off enum members by reflection and exposes each kind as an extension
 * method with a fallback value. GetAttribute finds the member whose name equals the value's
 * ToString() and returns its first attribute of the requested type. Every To* wrapper except
 * ToName catches the exception GetAttribute throws and substitutes a default. The nested attribute
 * classes have internal constructors, so only this assembly can apply them, and each stores one
 * value.
 */
using System;

namespace CustomBA
{
    public static class EnumExtensions
    {
        public class PrinterNameAttribute : Attribute
        {
            internal PrinterNameAttribute(string name) { PrinterName = name; }
            public string PrinterName { get; private set; }
        }

        public class MandatoryAttribute : Attribute
        {
            internal MandatoryAttribute(bool b) { Mandatory = b; }
            public bool Mandatory { get; private set; }
        }

        public class RecommendedAttribute : Attribute
        {
            internal RecommendedAttribute(bool b) { Recommended = b; }
            public bool Recommended { get; private set; }
        }

        public class RequiresAttribute : Attribute
        {
            internal RequiresAttribute(Enums.Features features) { Requires = features; }
            public Enums.Features Requires { get; private set; }
        }

        public class OrderAttribute : Attribute
        {
            internal OrderAttribute(int order) { Order = order; }
            public int Order { get; private set; }
        }

        public class UpgradeCodeAttribute : Attribute
        {
            internal UpgradeCodeAttribute(string upgradeCode) { UpgradeCode = upgradeCode; }
            public string UpgradeCode { get; private set; }
        }

        /// <summary>
        /// Throws rather than returning null when the value names no single member or the member
        /// lacks a T attribute, because the [0] index fails on an empty array. An undefined number
        /// or a combination of flags such as "flexatrace, redmon" is not a member name, so it hits
        /// the first case.
        /// </summary>
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            var type = value.GetType();
            var memInfo = type.GetMember(value.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            var result = (T)attributes[0];
            return result;
        }

        public static string ToName(this Enum value)
        {
            // Gives the Description text, e.g. "Designer" for Products.editor.
            var attribute = value.GetAttribute<System.ComponentModel.DescriptionAttribute>();
            return attribute != null ? attribute.Description : value.ToString();
        }

        public static string ToPrinterName(this Enum value)
        {
            try
            {
                // Members without a PrinterName, e.g. Extensions.email, reach the catch and give
                // "".
                var attribute = value.GetAttribute<PrinterNameAttribute>();
                return attribute != null ? attribute.PrinterName : "";
            }
            catch { return ""; }
        }

        public static bool ToMandatory(this Enum value)
        {
            try
            {
                // Members with no Mandatory attribute give false through the catch.
                var attribute = value.GetAttribute<MandatoryAttribute>();
                return attribute != null ? attribute.Mandatory : false;
            }
            catch { return false; }
        }

        /// <summary>
        /// Null means no preference was declared.
        /// </summary>
        public static bool? ToRecommended(this Enum value)
        {
            try
            {
                var attribute = value.GetAttribute<RecommendedAttribute>();
                return attribute != null ? attribute.Recommended : (bool?)null;
            }
            catch { return null; }
        }

        public static Enums.Features ToRequires(this Enum value)
        {
            try
            {
                // Members that declare no Requires, such as Extensions.emis_im1, give
                // Features.none.
                var attribute = value.GetAttribute<RequiresAttribute>();
                return attribute != null ? attribute.Requires : Enums.Features.none;
            }
            catch { return Enums.Features.none; }
        }

        public static int ToOrder(this Enum value)
        {
            try
            {
                // Members without Order give 0, which puts them between the negative values and
                // the 999 and 1000 values defined in Enums.
                var attribute = value.GetAttribute<OrderAttribute>();
                return attribute != null ? attribute.Order : 0;
            }
            catch { return 0; }
        }

        public static string ToUpgradeCode(this Enum value)
        {
            try
            {
                // Products without an UpgradeCode, e.g. central, give "".
                var attribute = value.GetAttribute<UpgradeCodeAttribute>();
                return attribute != null ? attribute.UpgradeCode : "";
            }
            catch { return ""; }
        }
    }
}
