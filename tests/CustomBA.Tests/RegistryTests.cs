/*
 * Tests the BriraLix and FlexaTrace lookups by writing real values under HKEY_LOCAL_MACHINE, so
 * the tests need write access there. Each test starts from an empty base key. The Set helper
 * creates a subkey and, when a name is given, one value in it. The FlexaTrace start test runs a
 * shell script made executable with chmod, so that test needs a Unix-like system.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace CustomBA.Tests
{
    /// <summary>
    /// BriraLix and FlexaTrace share one registry base key, so their tests live in this one class
    /// and never run in parallel. Each test removes what it created.
    /// </summary>
    public class RegistryTests : IDisposable
    {
        private const string Base = @"Software\RalnoRix Associates";
        private readonly string dir;

        public RegistryTests()
        {
            // Dispose deletes the whole base tree, so the tests refuse to run when the key already
            // exists rather than destroy its contents.
            using (var k = Registry.LocalMachine.OpenSubKey(Base))
            {
                if (k != null)
                    throw new InvalidOperationException("HKEY_LOCAL_MACHINE\\" + Base + " must not exist before the tests.");
            }
            dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Base, false);
            Directory.Delete(dir, true);
        }

        private static void Set(string key, string name, object value)
        {
            // A null name only creates the key, giving a key without values.
            using (var k = Registry.LocalMachine.CreateSubKey(Base + "\\" + key))
            {
                if (name != null)
                    k.SetValue(name, value);
            }
        }

        [Theory]
        [InlineData("BriraLix")]
        [InlineData("BriraLix Manager")]
        public void IsInstalled_NeedsNonBlankFolder(string key)
        {
            // The same steps test the client and the manager: no key, then a whitespace-only
            // InstallDir, both count as not installed, and an existing folder counts as installed.
            Func<bool> isInstalled = key == "BriraLix" ? (Func<bool>)BriraLix.IsClientInstalled : BriraLix.IsManagerInstalled;
            Assert.False(isInstalled());
            Set(key, "InstallDir", "  ");
            Assert.False(isInstalled());
            Set(key, "InstallDir", dir);
            Assert.True(isInstalled());
        }

        [Fact]
        public void TryGetExtensions_FalseOnlyWhenMissing()
        {
            // A missing value gives false with an empty string. A present but empty value gives
            // true, so callers can tell the two apart.
            Assert.False(BriraLix.TryGetExtensions(out var extensions));
            Assert.Equal("", extensions);
            Set("BriraLix", "Extensions", "");
            Assert.True(BriraLix.TryGetExtensions(out extensions));
            Assert.Equal("", extensions);
            Set("BriraLix", "Extensions", "anglia,emis");
            Assert.True(BriraLix.TryGetExtensions(out extensions));
            Assert.Equal("anglia,emis", extensions);
        }

        [Theory]
        [InlineData(null, false)]
        [InlineData("true", true)]
        [InlineData(5, true)]
        [InlineData("0", false)]
        [InlineData("yes", false)]
        public void UsePracticeSpecificIniFiles(object value, bool expected)
        {
            // The expected results match Util.Str2Bool with a false default: "true" and the number
            // 5 are true, while "0", "yes" and a missing value are false.
            Set("BriraLix", value == null ? null : "UsePracticeSpecificIniFiles", value);
            Assert.Equal(expected, BriraLix.UsePracticeSpecificIniFiles());
        }

        // Mono's Registry.GetValue gives the default, not null, for a missing key, so only the
        // present key is checked here.
        [Fact]
        public void FlexaTraceIsInstalled_KeyWithoutInstallDir()
        {
            // A FlexaTrace key with no InstallDir still counts as installed.
            Set("FlexaTrace", null, null);
            Assert.True(FlexaTrace.IsInstalled());
        }

        [Fact]
        public void FlexaTraceStart_RunsExeInInstallFolder()
        {
            var exe = Path.Combine(dir, "ftrace.exe");
            // The script writes its working directory to a temporary file and then renames it, so
            // the marker appears only once it is complete.
            File.WriteAllText(exe, "#!/bin/sh\npwd > started.tmp && mv started.tmp started\n");
            Process.Start("chmod", "+x \"" + exe + "\"").WaitForExit();
            Set("FlexaTrace", "InstallDir", dir);

            // Start does not wait for the process, so the marker is polled up to 100 times at 100
            // ms, about ten seconds. The marker holding dir shows the exe was run from its install
            // folder.
            FlexaTrace.Start();

            var marker = Path.Combine(dir, "started");
            for (int i = 0; i < 100 && !File.Exists(marker); i++)
                Thread.Sleep(100);
            Assert.Equal(dir, File.ReadAllText(marker).Trim());
        }

        [Fact]
        public void FlexaTraceGetCentralDir()
        {
            // With nothing installed the result is empty. Once installed, CentralDir is read from
            // the [FlexaTrace] section of ftrace.ini in the install folder.
            Assert.Equal("", FlexaTrace.GetCentralDir());
            File.WriteAllText(Path.Combine(dir, "ftrace.ini"), "[FlexaTrace]\nCentralDir=central\n");
            Set("FlexaTrace", "InstallDir", dir);
            Assert.Equal("central", FlexaTrace.GetCentralDir());
        }
    }
}
