/*
 * Tests the static helpers of Cfunction by writing registry values, temporary folders and EC data,
 * calling each helper and checking its result or its side effect. The registry is machine-wide, so
 * every test that writes a value removes it in a finally block and leaves nothing behind for the
 * next test. The last two tests start real child processes and run the tools exported from the
 * assembly's resources.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using NamedPipeClientLib;
using UPDATEFW;
using Xunit;

namespace UPDATEFW.Tests
{
    // Mono keeps HKLM as files under /etc/mono/registry: each test removes the values it wrote.
    public class CfunctionTests
    {
        /// <summary>
        /// These are full key names because Registry.SetValue needs the hive in the path;
        /// DeleteValue strips the hive part again for OpenSubKey.
        /// </summary>
        const string REG_BIOS = @"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\BIOS";
        const string REG_CPU = @"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0";
        const string REG_NB_Root = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\MSI\NB";

        /// <summary>
        /// Removes one value if it is there: it opens the key relative to LocalMachine for writing,
        /// skips a key that does not exist, and passes false so that a missing value raises no
        /// exception.
        /// </summary>
        static void DeleteValue(string keyName, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName.Substring("HKEY_LOCAL_MACHINE\\".Length), true))
            {
                if (key != null)
                    key.DeleteValue(valueName, false);
            }
        }

        static string NewTempFolder()
        {
            // The "N" format gives 32 hex digits without dashes, so every test gets its own folder
            // name; the folder itself is not created here.
            return Path.Combine(Path.GetTempPath(), "UPDATEFW.Tests." + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void CheckModelName_MatchesAnyModelOfTheListInSystemSKU()
        {
            // "17S2" appears in this SKU and "15K1" does not, so the comma-separated list matches
            // on its second entry and the single model fails.
            Registry.SetValue(REG_BIOS, "SystemSKU", "17S2EMS1", RegistryValueKind.String);
            try
            {
                Assert.True(Cfunction.CheckModelName("17S1,17S2"));
                Assert.False(Cfunction.CheckModelName("15K1"));
            }
            finally
            {
                DeleteValue(REG_BIOS, "SystemSKU");
            }
        }

        [Fact]
        public void GetCpuTypeByIdentifier_TellsRaptorLakeFromTheProcessorIdentifier()
        {
            // Both locations get an identifier, so the call without an argument finds one
            // whichever of the two it reads.
            Registry.SetValue(REG_CPU, "Identifier", "Intel64 Family 6 Model 183 Stepping 1", RegistryValueKind.String);
            Registry.SetValue(REG_NB_Root, "CPU_Identifier", "Model 191", RegistryValueKind.String);
            try
            {
                // Without an argument the identifier comes from the registry, as at start.
                Assert.Equal(Cfunction.CPU_CodeName.RaptorLake, Cfunction.GetCpuTypeByIdentifier());
                // These are the expected mappings: models 186 and 191 give RaptorLake, 154 gives
                // AlderLake_P, and an AMD family falls through to OtherProcessor.
                Assert.Equal(Cfunction.CPU_CodeName.RaptorLake, Cfunction.GetCpuTypeByIdentifier("Intel64 Family 6 Model 186 Stepping 2"));
                Assert.Equal(Cfunction.CPU_CodeName.RaptorLake, Cfunction.GetCpuTypeByIdentifier("Intel64 Family 6 Model 191 Stepping 2"));
                Assert.Equal(Cfunction.CPU_CodeName.AlderLake_P, Cfunction.GetCpuTypeByIdentifier("Intel64 Family 6 Model 154 Stepping 3"));
                Assert.Equal(Cfunction.CPU_CodeName.OtherProcessor, Cfunction.GetCpuTypeByIdentifier("AMD64 Family 25 Model 80 Stepping 0"));
            }
            finally
            {
                DeleteValue(REG_CPU, "Identifier");
                DeleteValue(REG_NB_Root, "CPU_Identifier");
            }
        }

        [Fact]
        public void CheckVersion_IsTrueOnlyWhenTheLocalVersionIsOlder()
        {
            // The first argument is the local version and the second the target; 2101 against 2102
            // in the third part makes the local one older.
            Assert.True(Cfunction.CheckVersion("1.0.2101.3001", "1.0.2102.2201"));
            Assert.False(Cfunction.CheckVersion("1.0.2102.2201", "1.0.2102.2201"));
            // The comparison goes part by part: a minor 1 beats 0 here, although the later parts
            // 0.0 are smaller than 2102.2201.
            Assert.False(Cfunction.CheckVersion("1.1.0.0", "1.0.2102.2201"));
        }

        [Fact]
        public void SetHotfixVersion_RecordsTheFirstArgument()
        {
            try
            {
                Cfunction.SetHotfixVersion(false);
                // The expected value is the test runner's own second command-line argument; with
                // fewer than two arguments the index throws before anything is compared.
                Assert.Equal(Environment.GetCommandLineArgs()[1], Registry.GetValue(Cfunction.str_reg_NBFoundation, "Hotfix_NewVer", null));
            }
            finally
            {
                DeleteValue(Cfunction.str_reg_NBFoundation, "Hotfix_NewVer");
            }
        }

        [Fact]
        public void DeleteSrcFolder_DeletesANestedFolder()
        {
            string folder = NewTempFolder();
            // Files sit at the root and two levels down, so only a recursive delete makes the
            // folder disappear.
            Directory.CreateDirectory(Path.Combine(folder, "sub", "subsub"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
            File.WriteAllText(Path.Combine(folder, "sub", "subsub", "b.txt"), "b");

            Cfunction.DeleteSrcFolder(folder);

            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void SetECFromNamedPipeClientLib_SetsBitZeroOfIndex233()
        {
            bool res;
            // The buffer is seeded with 0x80 in the first byte so the test can show that other
            // bits are kept.
            NativeNamedPipeClient.WMI2.Set_Data(233, new byte[] { 0x80, 0x01 });

            Cfunction.SetECFromNamedPipeClientLib();

            // 0x80 with bit zero set gives 0x81, and the second byte stays 0x01, so only that one
            // bit may change.
            Assert.Equal(new byte[] { 0x81, 0x01 }, NativeNamedPipeClient.WMI2.Get_Data(233, out res));
        }

        [Fact]
        public async Task RunningAProgramThatWritesMuchOutput_DoesNotHang()
        {
            // The child fills its stderr (ProcessRun) or both pipes (RunCommand); neither call may hang.
            // A stand-in cmd.exe runs the commands it reads from standard input.
            string folder = NewTempFolder();
            Directory.CreateDirectory(folder);
            // exec replaces the script with /bin/sh, so the commands written to its standard input
            // run in sh.
            File.WriteAllText(Path.Combine(folder, "cmd.exe"), "#!/bin/sh\nexec /bin/sh\n");
            // The mark must be set before the script is run, so the test waits for chmod to
            // finish.
            Process.Start("chmod", "+x " + Path.Combine(folder, "cmd.exe")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // The folder comes first in PATH (colon-separated, as on Unix) so that this cmd.exe is
            // found before any other.
            Environment.SetEnvironmentVariable("PATH", folder + ":" + path);
            try
            {
                // This writes 200000 'x' characters, far more than a pipe buffer holds, so a child
                // whose output is not drained blocks.
                string flood = "head -c 200000 /dev/zero | tr '\\0' x";
                // Only "Done" goes to stdout, and the check below expects exactly that, so
                // ProcessRun must return stdout apart from the stderr it drains.
                var processRun = Task.Run(() => Cfunction.ProcessRun("/bin/sh", "-c \"" + flood + " >&2; echo Done\""));
                var runCommand = Task.Run(() => Cfunction.RunCommand(flood + "; " + flood + " >&2"));

                // Racing against a 30-second delay turns a hang into a failed assertion and keeps
                // the test run from stalling.
                Assert.True(await Task.WhenAny(processRun, Task.Delay(30000)) == processRun, "ProcessRun hangs");
                Assert.Equal("Done", (await processRun).Trim());
                Assert.True(await Task.WhenAny(runCommand, Task.Delay(30000)) == runCommand, "RunCommand hangs");
            }
            finally
            {
                // PATH belongs to the whole process, so it is restored before anything else runs.
                Environment.SetEnvironmentVariable("PATH", path);
                Cfunction.DeleteSrcFolder(folder);
            }
        }

        [Fact]
        public void ExportedTools_AreCurrentAndRun()
        {
            string folder = NewTempFolder();
            try
            {
                Assert.True(Cfunction.ExportResource(folder));
                Assert.True(Cfunction.ExportResource_clearit(folder));

                // The barcode refresh sees the exported RemindRegister.exe as current.
                string version = FileVersionInfo.GetVersionInfo(Path.Combine(folder, "RemindRegister.exe")).FileVersion;
                // CheckVersion must be false here: an exported tool older than 1.0.2102.2201 would
                // be refreshed again.
                Assert.False(Cfunction.CheckVersion(version, "1.0.2102.2201"));
                Assert.StartsWith("clearit.exe", Cfunction.ProcessRun(Path.Combine(folder, "clearit.exe"), ""));
                // The start's resolver loads the zip library from this resource.
                Assert.NotNull(typeof(Cfunction).Assembly.GetManifestResourceStream("UPDATEFW.ExternalLibraries.DotNetZip.dll"));
            }
            finally
            {
                Cfunction.DeleteSrcFolder(folder);
            }
        }
    }
}
