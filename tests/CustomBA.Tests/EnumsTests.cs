/*
 * Tests the Enums conversion helpers. Integer codes map to BurnResult and member names map to
 * Products. Each per-member lookup (ToName, ToPrinterName, ToMandatory, ToRecommended, ToRequires,
 * ToOrder, ToUpgradeCode) is checked against a member that carries a value and one that gives
 * false, the empty string, null, none or zero, so a change to either kind of member is caught.
 */
using System;
using Xunit;
using static CustomBA.Enums;

namespace CustomBA.Tests
{
    public class EnumsTests
    {
        /// <summary>
        /// Only codes 0 to 3 convert, each to its own BurnResult member.
        /// </summary>
        [Theory]
        [InlineData(0, BurnResult.Success)]
        [InlineData(1, BurnResult.UserExit)]
        [InlineData(2, BurnResult.Failure)]
        [InlineData(3, BurnResult.NotExecuted)]
        public void IntToBurnResult_MapsZeroToThree(int i, BurnResult expected)
        {
            Assert.Equal(expected, IntToBurnResult(i));
        }

        [Fact]
        public void IntToBurnResult_ThrowsForOtherCodes()
        {
            // Restart is a real BurnResult member, yet its integer value still throws, so
            // IntToBurnResult is a fixed table and not a plain cast.
            Assert.ThrowsAny<Exception>(() => IntToBurnResult((int)BurnResult.Restart));
        }

        [Fact]
        public void StringToProduct_MatchesMemberName()
        {
            Assert.Equal(Products.editor, StringToProduct("editor"));
        }

        /// <summary>
        /// The lookup wants the exact member name: neither the description "Designer" that ToName
        /// gives for editor nor another case of "editor" is accepted.
        /// </summary>
        [Fact]
        public void StringToProduct_ThrowsForDescriptionOrOtherCase()
        {
            Assert.ThrowsAny<Exception>(() => StringToProduct("Designer"));
            Assert.ThrowsAny<Exception>(() => StringToProduct("Editor"));
        }

        [Fact]
        public void ToName_GivesDescription()
        {
            Assert.Equal("Designer", Products.editor.ToName());
        }

        /// <summary>
        /// An extension with no printer name gives the empty string, and
        /// Product.ExecutePackageBegin sets an LT_PRINTER_ variable only for extensions whose name
        /// is not empty.
        /// </summary>
        [Theory]
        [InlineData(Extensions.launch_briralix_from_mergedata, "FT LT MergeData")]
        [InlineData(Extensions.anglia, "")]
        public void ToPrinterName(Extensions e, string expected)
        {
            Assert.Equal(expected, e.ToPrinterName());
        }

        [Theory]
        [InlineData(Extensions.anglia, true)]
        [InlineData(Extensions.control_briralix, false)]
        public void ToMandatory(Extensions e, bool expected)
        {
            Assert.Equal(expected, e.ToMandatory());
        }

        [Theory]
        [InlineData(Extensions.vision_appointment, true)]
        [InlineData(Extensions.anglia, null)]
        public void ToRecommended(Extensions e, bool? expected)
        {
            Assert.Equal(expected, e.ToRecommended());
        }

        /// <summary>
        /// Requirements are Features flags, so one extension can need several combined with |, and
        /// an extension needing nothing gives none.
        /// </summary>
        [Theory]
        [InlineData(Extensions.launch_briralix_from_mergedata, Features.flexatrace | Features.redmon)]
        [InlineData(Extensions.emis_im1, Features.none)]
        public void ToRequires(Extensions e, Features expected)
        {
            Assert.Equal(expected, e.ToRequires());
        }

        /// <summary>
        /// Orders can be negative, as -3 for anglia.
        /// </summary>
        [Theory]
        [InlineData(Extensions.anglia, -3)]
        [InlineData(Extensions.control_briralix, 0)]
        public void ToOrder(Extensions e, int expected)
        {
            Assert.Equal(expected, e.ToOrder());
        }

        /// <summary>
        /// A product without an upgrade code gives the empty string, not null.
        /// </summary>
        [Theory]
        [InlineData(Products.editor, "{0433D7B4-4DCA-46E0-9D2C-397EEEB2B12D}")]
        [InlineData(Products.central, "")]
        public void ToUpgradeCode(Products p, string expected)
        {
            Assert.Equal(expected, p.ToUpgradeCode());
        }
    }
}
