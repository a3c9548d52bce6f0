/*
 * Tests IniFile against a real file. xUnit creates a new instance of the class for each test, so
 * every test gets its own GUID-named temp folder, and Dispose deletes that folder with everything
 * in it. Reads, writes, deletes, KeyExists and section listing are checked, including the empty
 * and null results for missing data.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace CustomBA.Tests
{
    public class IniFileTests : IDisposable
    {
        /// <summary>
        /// The random folder name keeps tests from sharing a file, even when they run in parallel.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        private readonly string path;
        private readonly IniFile ini;

        public IniFileTests()
        {
            path = Path.Combine(dir, "test.ini");
            ini = new IniFile(path);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Read_MissingKeyGivesEmpty()
        {
            // The section exists and only the key is missing, which still gives "" rather than
            // null.
            ini.Write("S", "Other", "v");
            Assert.Equal("", ini.Read("S", "Key"));
        }

        [Fact]
        public void Read_TruncatesTo1023()
        {
            // The value is 1,026 characters long (1,020 of x plus "abcdef"). It reads back cut to
            // 1,023, ending in "abc".
            var value = new string('x', 1020) + "abcdef";
            ini.Write("S", "Key", value);
            Assert.Equal(value.Substring(0, 1023), ini.Read("S", "Key"));
        }

        [Fact]
        public void Write_CreatesFileAndSection()
        {
            // The first write creates the file. A second write to the same key overwrites it, and
            // the same key in another section stays separate.
            ini.Write("S", "Key", "v1");
            Assert.True(File.Exists(path));
            ini.Write("S", "Key", "v2");
            ini.Write("T", "Key", "v3");
            Assert.Equal("v2", ini.Read("S", "Key"));
            Assert.Equal("v3", ini.Read("T", "Key"));
        }

        [Fact]
        public void Write_Int()
        {
            // Integers are stored as decimal text with their sign.
            ini.Write("S", "Key", -42);
            Assert.Equal("-42", ini.Read("S", "Key"));
        }

        [Fact]
        public void DeleteKey()
        {
            ini.Write("S", "Key", "v");
            ini.Write("S", "Other", "w");
            ini.DeleteKey("S", "Key");
            Assert.Equal("", ini.Read("S", "Key"));
            Assert.Equal("w", ini.Read("S", "Other"));
        }

        [Fact]
        public void DeleteSection()
        {
            ini.Write("S", "Key", "v");
            ini.Write("T", "Key", "w");
            ini.DeleteSection("S");
            Assert.Equal("", ini.Read("S", "Key"));
            Assert.Equal(new[] { "T" }, ini.ReadSections());
        }

        /// <summary>
        /// A key that is present but empty counts as missing, so KeyExists cannot tell the two
        /// apart.
        /// </summary>
        [Fact]
        public void KeyExists_FalseForEmptyValue()
        {
            ini.Write("S", "Empty", "");
            ini.Write("S", "Full", "v");
            Assert.False(ini.KeyExists("S", "Empty"));
            Assert.True(ini.KeyExists("S", "Full"));
        }

        [Fact]
        public void ReadSections_NullWithoutSections()
        {
            // A file with keys but no section header gives null, not an empty array.
            File.WriteAllText(path, "Key=v\n");
            Assert.Null(ini.ReadSections());
        }

        [Fact]
        public void ReadSections_ListsNames()
        {
            ini.Write("S", "Key", "v");
            ini.Write("T", "Key", "w");
            Assert.Equal(new[] { "S", "T" }, ini.ReadSections());
        }

        [Fact]
        public void ReadSections_GrowsPastFirstBuffer()
        {
            // Forty names of 62 characters each, such as "00" followed by sixty s, come to 40 × 63
            // = 2,520 characters with their terminators. ReadSections must grow its buffer to
            // return them all, in file order.
            var names = Enumerable.Range(0, 40).Select(i => i.ToString("D2") + new string('s', 60)).ToArray();
            File.WriteAllLines(path, names.Select(n => "[" + n + "]"));
            Assert.Equal(names, ini.ReadSections());
        }
    }
}
