/*
 * Tests PrinterDefaults, whose values Product.ExecutePackageBegin passes to the central package.
 * It checks the range allowed for density, the fallback for an unknown type, and which lines the
 * summary writes.
 */
using System;
using System.Text;
using Xunit;

namespace CustomBA.Tests
{
    public class PrinterDefaultsTests
    {
        [Fact]
        public void Density_AcceptsOneToThirtyOnly()
        {
            var p = new PrinterDefaults();
            p.Density = 1;
            Assert.Equal(1, p.Density);
            p.Density = 30;
            Assert.Equal(30, p.Density);
            // An out-of-range value throws and keeps the previous value, 30.
            Assert.ThrowsAny<Exception>(() => p.Density = 0);
            Assert.ThrowsAny<Exception>(() => p.Density = 31);
            Assert.Equal(30, p.Density);
        }

        [Theory]
        [InlineData("zpl 203DPI", "zpl 203DPI")]
        [InlineData("Laser", "Unknown")]
        public void Type_KnownAsGivenElseUnknown(string type, string expected)
        {
            // An unknown type does not keep the earlier "GDI"; it becomes "Unknown".
            var p = new PrinterDefaults { Type = "GDI" };
            p.Type = type;
            Assert.Equal(expected, p.Type);
        }

        /// <summary>
        /// An empty name writes no name line, but a null name writes one with empty quotes. Line
        /// endings are normalised so the test passes whichever newline GetSummary uses.
        /// </summary>
        [Theory]
        [InlineData("", "")]
        [InlineData(null, "Default printer name is \"\"\n")]
        public void GetSummary(string name, string nameLine)
        {
            var p = new PrinterDefaults { Name = name, Density = 12, Type = "Dymo" };
            var sb = new StringBuilder();
            p.GetSummary(sb);
            Assert.Equal(nameLine + "Default printer density is 12\nDefault printer type is \"Dymo\"\n",
                sb.ToString().Replace("\r\n", "\n"));
        }
    }
}
