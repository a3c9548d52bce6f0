/*
 * Holds the installer's enumerations together with metadata attached as attributes, which
 * EnumExtensions reads back through reflection. Extensions members declare whether they are
 * mandatory or recommended, the Features they require, a sort order and sometimes a printer name.
 * Products members declare display names and, for some, an upgrade code. Two helpers convert raw
 * input into BurnResult and Products and throw on anything they do not recognise.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace CustomBA
{
    public static class Enums
    {
        /// <summary>
        /// Order values for Extensions members. ToOrder returns 0 when no Order is declared, so the
        /// three negative values fall below that default and 999 and 1000 fall above it; -3 is the
        /// lowest.
        /// </summary>
        private const int ORDER_TOP = -3;
        private const int ORDER_APPOINTMENT = -2;
        private const int ORDER_THIRD = -1;
        private const int ORDER_SECOND_LAST = 999;
        private const int ORDER_LAST = 1000;

        /// <summary>
        /// Besides 0 to 3, the enum names larger codes; 3010, 1641 and 350 match the standard
        /// Windows error codes for reboot required, reboot initiated and fail-no-action-reboot.
        /// </summary>
        public enum BurnResult
        {
            Success = 0,
            UserExit = 1,
            Failure = 2,
            NotExecuted = 3,
            Restart = 102,
            ErrorFailNoActionReboot = 350,
            SuccessRebootInitiated = 1641,
            SuccessRebootRequired = 3010
        }

        /// <summary>
        /// Maps only 0 to 3. Every other number throws instead of being cast, including codes
        /// BurnResult itself defines such as 3010, so callers must expect an exception for those.
        /// </summary>
        public static BurnResult IntToBurnResult(int i)
        {
            switch (i)
            {
                case 0:
                    return BurnResult.Success;
                case 1:
                    return BurnResult.UserExit;
                case 2:
                    return BurnResult.Failure;
                case 3:
                    return BurnResult.NotExecuted;
                default:
                    throw new Exception(string.Format("Unexpected value {0} passed to IntToBurnResult", i));
            }
        }

        /// <summary>
        /// Compares s with each member name using case-sensitive Equals, so "client" gives
        /// Products.client, while "Client" (the Description text) or null throws.
        /// </summary>
        public static Products StringToProduct(string s)
        {
            foreach (Products e in Enum.GetValues(typeof(Products)))
            {
                if (e.ToString().Equals(s))
                {
                    return e;
                }
            }
            throw new Exception(string.Format("Unexpected product {0}", s));
        }

        /// <summary>
        /// Members carry only a Description, which ToName returns as display text.
        /// </summary>
        public enum ClinicalSystems
        {
            [Description("Anglia")]
            anglia,
            [Description("Cyberlab")]
            cyberlab,
            [Description("Dart OCM")]
            dart_ocm,
            [Description("Emis LV")]
            emis_lv,
            [Description("Emis PCS")]
            emis_pcs,
            [Description("Emis Web")]
            emis_web,
            [Description("Emis Web (IM1)")]
            emis_web_im1,
            [Description("HCN Generic Interface")]
            hcngi,
            [Description("Indigo 4")]
            indigo,
            [Description("i.Express")]
            iexpress,
            [Description("Sci Store")]
            scistore,
            [Description("SystmOne")]
            systmone,
            [Description("Vision")]
            vision
        }

        /// <summary>
        /// Each member's attributes feed ToMandatory, ToRecommended, ToRequires, ToOrder and
        /// ToPrinterName. A missing attribute makes those return false, null, Features.none, 0 or
        /// "" respectively.
        /// </summary>
        public enum Extensions
        {
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("Anglia")]
            anglia,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("CyberLab Order Comms")]
            cyberlab,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("Dart OCM")]
            dart_ocm,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.emis_proxy), EnumExtensions.Order(ORDER_TOP), Description("Emis")]
            emis,
            /// <summary>
            /// This member declares no Requires, so ToRequires yields Features.none through its
            /// catch, the same result as for members that state none explicitly.
            /// </summary>
            [EnumExtensions.Mandatory(true), EnumExtensions.Order(ORDER_TOP), Description("Emis (IM1)")]
            emis_im1,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("HCN Generic Interface")]
            hcngi,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("BriraLix for iExpress")]
            iexpress,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("Indigo")]
            indigo,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("SCI Store")]
            scistore,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("SystmOne")]
            systmone,
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.none), EnumExtensions.Order(ORDER_TOP), Description("Vision")]
            vision,
            [EnumExtensions.Requires(Features.flexatrace), Description("Control BriraLix")]
            control_briralix,
            [EnumExtensions.Requires(Features.flexatrace), Description("BriraLix Link")]
            briralix_link,
            /// <summary>
            /// Requires takes a bitwise combination: flexatrace | redmon is 1 | 4 = 5, so this
            /// member lists both features. Only this member, print_from_briralix and
            /// vision_appointment declare a PrinterName.
            /// </summary>
            [EnumExtensions.Requires(Features.flexatrace | Features.redmon), Description("Launch BriraLix from Merge Data"), EnumExtensions.PrinterName("FT LT MergeData")]
            launch_briralix_from_mergedata,
            [EnumExtensions.Requires(Features.flexatrace | Features.redmon), Description("Print from BriraLix"), EnumExtensions.PrinterName("Print from BriraLix")]
            print_from_briralix,
            /// <summary>
            /// Order -1 places this member after the -2 appointment entries and before the 0
            /// default. Recommended(false) is an explicit no, which ToRecommended reports as false
            /// rather than the null given to undeclared members.
            /// </summary>
            [EnumExtensions.Requires(Features.flexatrace), Description("Print Label"), EnumExtensions.Order(ORDER_THIRD), EnumExtensions.Recommended(false)]
            print_label,
            /// <summary>
            /// This is the only Mandatory member whose Requires is flexatrace; the other mandatory
            /// members state none or emis_proxy, or declare no Requires at all.
            /// </summary>
            [EnumExtensions.Mandatory(true), EnumExtensions.Requires(Features.flexatrace), Description("ScriptVars")]
            scriptvars,
            /// <summary>
            /// Every appointment member shares Order -2 and Recommended(true).
            /// </summary>
            [EnumExtensions.Requires(Features.flexatrace | Features.redmon), Description("Emis LV Appointment"), EnumExtensions.Order(ORDER_APPOINTMENT), EnumExtensions.Recommended(true)]
            emis_lv_appointment,
            [EnumExtensions.Requires(Features.flexatrace), Description("Emis PCS Appointment"), EnumExtensions.Order(ORDER_APPOINTMENT), EnumExtensions.Recommended(true)]
            emis_pcs_appointment,
            [EnumExtensions.Requires(Features.flexatrace | Features.emis_proxy), Description("Emis Web Appointment"), EnumExtensions.Order(ORDER_APPOINTMENT), EnumExtensions.Recommended(true)]
            emis_web_appointment,
            [EnumExtensions.Requires(Features.flexatrace), Description("Emis Web Appointment (Alt)"), EnumExtensions.Order(ORDER_APPOINTMENT), EnumExtensions.Recommended(true)]
            emis_web_appointment_alt,
            /// <summary>
            /// Takes Order 1000, the highest value; email takes 999. Epex and wics_opas use -3
            /// without being mandatory.
            /// </summary>
            [EnumExtensions.Requires(Features.flexatrace), Description("E.Novation"), EnumExtensions.Order(ORDER_LAST)]
            enovation,
            [EnumExtensions.Requires(Features.flexatrace), Description("Epex"), EnumExtensions.Order(ORDER_TOP)]
            epex,
            [EnumExtensions.Requires(Features.flexatrace), Description("FrontDesk Appointment"), EnumExtensions.Order(ORDER_APPOINTMENT), EnumExtensions.Recommended(true)]
            frontdesk_appointment,
            [EnumExtensions.Requires(Features.flexatrace), Description("SystmOne Appointment"), EnumExtensions.Order(ORDER_APPOINTMENT), EnumExtensions.Recommended(true)]
            systmone_appointment,
            /// <summary>
            /// Declares no Order, so ToOrder gives 0.
            /// </summary>
            [EnumExtensions.Requires(Features.flexatrace), Description("SystmOne Batch Printing")]
            systmone_batch,
            [EnumExtensions.Requires(Features.flexatrace | Features.redmon), Description("Vision Appointment"), EnumExtensions.Order(ORDER_APPOINTMENT), EnumExtensions.PrinterName("Vision Appointment"), EnumExtensions.Recommended(true)]
            vision_appointment,
            [EnumExtensions.Requires(Features.flexatrace), Description("WICS OPAS"), EnumExtensions.Order(ORDER_TOP)]
            wics_opas,
            [EnumExtensions.Requires(Features.none), Description("Email"), EnumExtensions.Order(ORDER_SECOND_LAST)]
            email,
            [EnumExtensions.Requires(Features.flexatrace), Description("Launch BriraLix from Emis Web")]
            launch_briralix_from_emis_web
        }

        /// <summary>
        /// Power-of-two values let the features combine bitwise; none (0) is the empty set, and
        /// emis_proxy | redmon is 6.
        /// </summary>
        [Flags]
        public enum Features
        {
            none = 0,
            flexatrace = 1,
            emis_proxy = 2,
            redmon = 4
        }

        /// <summary>
        /// Members carry only a display Description.
        /// </summary>
        public enum Printers
        {
            [Description("Zebra")]
            zebra,
            [Description("Brother")]
            brother
        }

        /// <summary>
        /// Only client, editor, brother32, redmon64, emis_proxy and core carry an UpgradeCode;
        /// central, manager and flexatrace get "" from ToUpgradeCode. StringToProduct matches the
        /// lower-case member names, not the Description text.
        /// </summary>
        public enum Products
        {
            [Description("Central")]
            central,
            [EnumExtensions.UpgradeCode("{3877d8c5-5374-4410-bd4f-b93e5809507e}")]
            [Description("Client")]
            client,
            [Description("Manager")]
            manager,
            [Description("FlexaTrace")]
            flexatrace,
            [EnumExtensions.UpgradeCode("{0433D7B4-4DCA-46E0-9D2C-397EEEB2B12D}")]
            [Description("Designer")]
            editor,
            [EnumExtensions.UpgradeCode("{6B22545B-F81F-47F9-8FF1-3ED6BD51CBB6}")]
            [Description("Brother b-PAC Client")]
            brother32,
            [EnumExtensions.UpgradeCode("{B798745D-7B08-4565-B604-97C72EBECA7C}")]
            [Description("Redmon (64-bit)")]
            redmon64,
            [EnumExtensions.UpgradeCode("{B01837B9-23DF-4F70-B63B-BE4B95F559DB}")]
            [Description("Emis Proxy")]
            emis_proxy,
            [EnumExtensions.UpgradeCode("{66b45188-d7bc-45b3-a87a-87b29c4e389d}")]
            [Description("Core")]
            core
        }
    }
}
