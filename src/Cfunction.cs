/*
 * Machine-level helpers for an updater: identity checks from the registry with WMI fallbacks, a
 * postpone counter kept in the registry, extraction of embedded executables, and download and
 * launch of a helper tool. The counter methods set static flags on CWebClient and then call
 * WebClient_Send, so the request's completion handler can write the hotfix version from the
 * command line and end the process. Most methods catch their own exceptions and return a fallback
 * value. The rest are recursive folder deletion, CPU classification from the processor identifier
 * string, and a read-modify-write of a data block through a named pipe.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using OneDC_Updater.CS;
using Application = System.Windows.Forms.Application;
using MSIWMIACPI2;

namespace UPDATEFW
{
    class Cfunction
    {
        /// <summary>
        /// Registry key that holds the hotfix version and the postpone counter written by
        /// SetHotfixVersion and SetUpdateLaterCount.
        /// </summary>
        public static string str_reg_NBFoundation = "HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\MSI\\MSI NBFoundation Service";
        public enum CPU_CodeName { AlderLake_S, AlderLake_P, TigerLake_H, TigerLake_U, CometLake_H, CometLake_U, IceLake, OtherProcessor, AMD_H, AMD_U, NewProcessor, OldProcessor, AMD, RaptorLake, MeteorLake, ArrowLake, LunarLake };
        public const int WS_EX_TOOLWINDOW = 0x80;
        public const int WS_EX_TRANSPARENT = 0x20;
        public const int GWL_EXSTYLE = (-20);


        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        public static extern int GetWindowLong(IntPtr hwnd, int index);
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        public static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

        /// <summary>
        /// Reads the existing extended style and ORs in WS_EX_TOOLWINDOW, so the other style bits
        /// stay as they were.
        /// </summary>
        public static void SetWindowExToolWindow(IntPtr hwnd)
        {
            var extendedStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
            SetWindowLong(hwnd, GWL_EXSTYLE, extendedStyle | Cfunction.WS_EX_TOOLWINDOW);
        }

        [DllImport("Kernel32.dll")]
        private static extern bool Wow64EnableWow64FsRedirection(bool Wow64FsEnableRedirection);

        /// <summary>
        /// Returns the child's standard output, or an empty string if starting or reading fails.
        /// </summary>
        public static string ProcessRun(string FileName, string Arguments)
        {
            string output = "";
            try
            {
                Process process = new Process
                {
                    StartInfo =
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true, //↓イメージは実際の出力完了より前に完了します。プロセスの出力を使用する場合には WaitForExit() を呼ぶ前に Read～ を使用します。
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    Verb = "runas",
                    FileName =  FileName,
                    Arguments = Arguments
                }
                };
                process.Start();
                // Reading standard error asynchronously keeps the child from blocking on a full
                // error pipe while standard output is being read. No handler is attached, so those
                // lines are discarded.
                process.BeginErrorReadLine();

                // Standard output is read to the end before WaitForExit, so a full output pipe
                // cannot stall both processes.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                process.Close();
            }
            catch { }
            return output;

        }

        /// <summary>
        /// Sends the command text to a hidden cmd.exe through standard input. Its output and error
        /// are read asynchronously and discarded.
        /// </summary>
        public static int RunCommand(string commandText)
        {
            //ProcessStartInfoのインスタンスを作る
            Process process = new Process()
            {
                StartInfo =
                {
                    FileName = "cmd.exe",
                    UseShellExecute = false,
                    RedirectStandardInput = true, //↓イメージは実際の出力完了より前に完了します。プロセスの出力を使用する場合には WaitForExit() を呼ぶ前に Read～ を使用します。
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            process.StandardInput.WriteLine(commandText);
            // The trailing "exit" ends cmd.exe; without it WaitForExit would keep waiting for more
            // input.
            process.StandardInput.WriteLine("exit");
            process.WaitForExit();
            process.Close();
            // Returns -1 on every call, whatever the command's outcome.
            return -1;
        }



        private const string REG_CPU = @"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\CentralProcessor\0";
        private const string REG_NB_Root = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\MSI\NB";

        /// <summary>
        /// Returns true if any comma-separated entry, trimmed, occurs as a substring of the BIOS
        /// SystemSKU. If that value is empty, the first Win32_BIOS row's SMBIOSBIOSVersion is
        /// checked instead. For example, "AB12, CD34" matches an SKU that contains "CD34".
        /// </summary>
        public static bool CheckModelName(string ModelName)
        {
            try
            {
                // A blank list means no restriction, so every machine passes.
                if (string.IsNullOrWhiteSpace(ModelName))
                    return true;
                var models = ModelName.Split(',');
                // If the key itself is missing, GetValue yields null and ToString throws; the
                // catch below then makes the result false.
                var checkModels = Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\BIOS", "SystemSKU", "").ToString();
                if (!"".Equals(checkModels))
                {
                    foreach (var mItem in models)
                    {
                        // An empty entry, such as the one after the trailing comma in "AB12,",
                        // trims to "" and matches any SKU.
                        if (checkModels.Contains(mItem.Trim()))
                            return true;
                    }
                }
                else
                {
                    using (ManagementObjectSearcher SystemInfo = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_BIOS"))
                    using (ManagementObjectCollection queryObjs = SystemInfo.Get())
                    {
                        foreach (ManagementObject queryObj in queryObjs)
                        {
                            foreach (var mItem in models)
                            {
                                if (Convert.ToString(queryObj["SMBIOSBIOSVersion"]).Contains(mItem.Trim()))
                                    return true;
                            }
                            // Only the first WMI row is examined.
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Works like CheckModelName, but compares against SystemProductName and falls back to the
        /// Name of the first Win32_ComputerSystemProduct row.
        /// </summary>
        public static bool CheckMarketingName(string MarketingName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(MarketingName))
                    return true;
                var models = MarketingName.Split(',');
                var checkModels = Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\BIOS", "SystemProductName", "").ToString();
                if (!"".Equals(checkModels))
                {
                    foreach (var mItem in models)
                    {
                        if (checkModels.Contains(mItem.Trim()))
                            return true;
                    }
                }
                else
                {
                    using (ManagementObjectSearcher SystemInfo = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_ComputerSystemProduct"))
                    using (ManagementObjectCollection queryObjs = SystemInfo.Get())
                    {
                        foreach (ManagementObject queryObj in queryObjs)
                        {
                            foreach (var mItem in models)
                            {
                                if (Convert.ToString(queryObj["Name"]).Contains(mItem.Trim()))
                                    return true;
                            }
                            break;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        // WMI管理QUERY - サーチャー - WMIマネージメントQUERYクラス

        public static string GetProductInfo()
        {
            // Returns the IdentifyingNumber of the first Win32_ComputerSystemProduct row. If the
            // query fails, this fallback string is kept.
            string result = "FFFFFFFF";
            try
            {
                using (ManagementObjectSearcher SystemInfo = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_ComputerSystemProduct"))
                {
                    foreach (ManagementObject queryObj in SystemInfo.Get())
                    {
                        result = Convert.ToString(queryObj["IdentifyingNumber"]);
                        break;
                    }
                }
            }
            catch
            {

            }
            return result;
        }

        public static string GetOEMStringArray()
        {
            // Starting with an empty array lets the length check below run safely when the query
            // returns no rows.
            string[] result = new string[0];
            try
            {
                using (ManagementObjectSearcher SystemInfo = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_ComputerSystem"))
                {
                    foreach (ManagementObject queryObj in SystemInfo.Get())
                    {
                        result = (string[])queryObj["OEMStringArray"];
                        break;
                    }
                    // Returns the second entry only when OEMStringArray has exactly five entries;
                    // any other count gives "". A null property makes Length throw, which the
                    // catch also turns into "".
                    if (result.Length == 5)
                        return result[1];
                }
            }
            catch
            {

            }
            return "";
        }


        public static string GetSerialNumber()
        {
            string result = "";
            try
            {
                // Takes the SerialNumber of the first enclosure row only, or "" if there is none
                // or the query fails.
                using (ManagementObjectSearcher SystemInfo = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_SystemEnclosure"))
                {
                    foreach (ManagementObject queryObj in SystemInfo.Get())
                    {
                        result = Convert.ToString(queryObj["SerialNumber"]);
                        break;
                    }
                }
            }
            catch
            {

            }
            return result;
        }

        public static string GetECVersion()
        {
            string result = "";
            try
            {
                // The registry value under the current user takes priority. It is probed with a
                // null default first, so an empty stored value still counts as present.
                if (Registry.GetValue(@"HKEY_CURRENT_USER\Software\Wow6432Node\MSI\MSI HELP DESK\Live Update", "EC_Version", null) != null)
                {
                    result = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Wow6432Node\MSI\MSI HELP DESK\Live Update", "EC_Version", "").ToString();
                }
                else
                {
                    // Each row of the WMI class supplies one character. Rows 0 to 5 are skipped
                    // and rows 6 through 33 are appended, which gives at most 28 characters.
                    using (ManagementObjectSearcher SystemInfo = new ManagementObjectSearcher(@"root\WMI", "SELECT * FROM MSI_Software"))
                    {
                        int i = 0;
                        foreach (ManagementObject queryObj in SystemInfo.Get())
                        {
                            if (i >= 6 && i <= 33)
                            {
                                result += Convert.ToChar(queryObj["Software"]).ToString();
                            }
                            i++;
                        }
                    }
                }
            }
            catch
            {

            }
            return result;
        }


        /// <summary>
        /// Stores the first command-line argument as Hotfix_NewVer and exits with code 0 if CloseAP
        /// is set. It is called from the CWebClient completion handler.
        /// </summary>
        public static void SetHotfixVersion(bool CloseAP)
        {
            var args = Environment.GetCommandLineArgs();
            // args[0] is the executable path, so a length of at least 2 means a version argument
            // was passed.
            if (args.Length >= 2)
            {
                Registry.SetValue(str_reg_NBFoundation, "Hotfix_NewVer", args[1], RegistryValueKind.String);
            }
            if (CloseAP)
                Environment.Exit(0);
        }

        /// <summary>
        /// Increments the postpone counter stored as a string. On the sixth postponement it sets
        /// both CWebClient flags, so the feedback request's completion writes the hotfix version
        /// and exits.
        /// </summary>
        public static void SetUpdateLaterCount()
        {
            if (Environment.GetCommandLineArgs().Length >= 2)
            {
                if (Registry.GetValue(str_reg_NBFoundation, App.str_reg_NBFoundation_UpdateLater, null) != null)
                {
                    try
                    {
                        int count = 1;
                        // If parsing fails, TryParse sets count to 0, so the counter restarts at 1
                        // after the increment.
                        int.TryParse(Registry.GetValue(str_reg_NBFoundation, App.str_reg_NBFoundation_UpdateLater, 1).ToString(), out count);
                        count++;
                        Registry.SetValue(str_reg_NBFoundation, App.str_reg_NBFoundation_UpdateLater, count.ToString(), RegistryValueKind.String);
                        // Example: a stored "5" becomes 6, which is greater than 5, so the flags
                        // are set before the request below is sent.
                        if (count > 5)
                        {
                            CWebClient.SetHotfixVerAndCloseAP = true;
                            CWebClient.WriteHotfixVersion = true;
                        }
                    }
                    catch { }
                }
                else
                {
                    // On the first postponement the counter is created as "1" with no threshold
                    // check.
                    Registry.SetValue(str_reg_NBFoundation, App.str_reg_NBFoundation_UpdateLater, "1", RegistryValueKind.String);
                }
                // The request is sent on every postponement, not just when the threshold is
                // reached.
                CWebClient.WebClient_Send(App.AppName, "0x000002");
            }
        }

        /// <summary>
        /// Same counter as the method above, but it returns whether the incremented value has
        /// reached count instead of setting flags. Example with count 3: a stored "1" becomes 2 and
        /// gives false; a stored "2" becomes 3 and gives true.
        /// </summary>
        public static bool SetUpdateLaterCount(int count)
        {
            if (Environment.GetCommandLineArgs().Length >= 2)
            {
                if (Registry.GetValue(str_reg_NBFoundation, App.str_reg_NBFoundation_UpdateLater, null) != null)
                {
                    try
                    {
                        int UpdateCount = 1;
                        int.TryParse(Registry.GetValue(str_reg_NBFoundation, App.str_reg_NBFoundation_UpdateLater, 1).ToString(), out UpdateCount);
                        UpdateCount++;
                        Registry.SetValue(str_reg_NBFoundation, App.str_reg_NBFoundation_UpdateLater, UpdateCount.ToString(), RegistryValueKind.String);
                        if (UpdateCount >= count)
                        {
                            return true;
                        }
                    }
                    catch { }
                }
                else
                {
                    // Creating the counter always returns false, even when count is 1 or less.
                    Registry.SetValue(str_reg_NBFoundation, App.str_reg_NBFoundation_UpdateLater, "1", RegistryValueKind.String);
                }
                return false;
            }
            return false;
        }


        /// <summary>
        /// Deletes a folder tree by removing files and recursing into subfolders, then deleting
        /// each folder once it is empty. Any exception stops the rest of the deletion silently.
        /// </summary>
        public static void DeleteSrcFolder(string folder)
        {
            try
            {
                DirectoryInfo folderInfo = new DirectoryInfo(folder);
                folderInfo.Attributes = FileAttributes.Normal & FileAttributes.Directory;
                File.SetAttributes(folder, FileAttributes.Normal);
                // 判断文件夹是否还存在
                if (Directory.Exists(folder))
                {
                    // An entry that is not an existing file is treated as a subfolder.
                    foreach (string f in Directory.GetFileSystemEntries(folder)) //绕过文件夹中的文件读取
                    {
                        if (File.Exists(f))
                        {
                            // 如果有子文件删除文件
                            File.Delete(f);
                        }
                        else
                        {
                            // 循环递归删除子文件夹
                            DeleteSrcSubFolder(f);
                        }
                    }
                    // The non-recursive Directory.Delete needs the folder to be empty, which the
                    // loop above ensures.
                    Directory.Delete(folder); // 删除已空文件夹
                }
            }
            catch { }
        }
        /// <summary>
        /// Has no catch, so a failure anywhere below propagates up to DeleteSrcFolder's handler.
        /// </summary>
        public static void DeleteSrcSubFolder(string folder)
        {
            DirectoryInfo folderInfo = new DirectoryInfo(folder);
            folderInfo.Attributes = FileAttributes.Normal & FileAttributes.Directory;
            File.SetAttributes(folder, FileAttributes.Normal);
            // 判断文件夹是否还存在
            if (Directory.Exists(folder))
            {
                foreach (string f in Directory.GetFileSystemEntries(folder)) //绕过文件夹中的文件读取
                {
                    if (File.Exists(f))
                    {
                        // 如果有子文件删除文件
                        File.Delete(f);
                    }
                    else
                    {
                        // 循环递归删除子文件夹
                        DeleteSrcSubFolder(f);
                    }
                }
                Directory.Delete(folder); // 删除已空文件夹
            }
        }


        /// <summary>
        /// 导出内嵌资源
        /// </summary>
        /// <param name="str_Export_folderpath">导出后新folder位置</param>
        /// <returns>成功或失败</returns>
        public static bool ExportResource(string str_Export_folderpath)
        {
            try
            {
                // Each name maps to a manifest resource named "UPDATEFW.ExternalLibraries." plus
                // the file name. A missing resource gives a null stream, the exception is caught,
                // and the method returns false.
                string[] filenames = { "RemindRegister.exe" };
                if (!Directory.Exists(str_Export_folderpath))
                {
                    Directory.CreateDirectory(str_Export_folderpath);
                }
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

                foreach (string str_FileName in filenames)
                {
                    using (Stream stream = asm.GetManifestResourceStream("UPDATEFW." + "ExternalLibraries." + str_FileName))
                    {
                        byte[] bytes = new byte[(int)stream.Length];
                        stream.Read(bytes, 0, (int)stream.Length);
                        // FileMode.Create overwrites any earlier copy of the exported file.
                        using (FileStream fileStream = new FileStream(str_Export_folderpath + "\\" + str_FileName, FileMode.Create))
                        {
                            fileStream.Write(bytes, 0, (int)stream.Length);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as ExportResource, but for clearit.exe.
        /// </summary>
        public static bool ExportResource_clearit(string str_Export_folderpath)
        {
            try
            {
                string[] filenames = { "clearit.exe" };
                if (!Directory.Exists(str_Export_folderpath))
                {
                    Directory.CreateDirectory(str_Export_folderpath);
                }
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

                foreach (string str_FileName in filenames)
                {
                    using (Stream stream = asm.GetManifestResourceStream("UPDATEFW." + "ExternalLibraries." + str_FileName))
                    {
                        byte[] bytes = new byte[(int)stream.Length];
                        stream.Read(bytes, 0, (int)stream.Length);
                        using (FileStream fileStream = new FileStream(str_Export_folderpath + "\\" + str_FileName, FileMode.Create))
                        {
                            fileStream.Write(bytes, 0, (int)stream.Length);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same as ExportResource, but for OmApSvcBroker.exe.
        /// </summary>
        public static bool ExportResource_OmApSvcBroker(string str_Export_folderpath)
        {
            try
            {
                string[] filenames = { "OmApSvcBroker.exe" };
                if (!Directory.Exists(str_Export_folderpath))
                {
                    Directory.CreateDirectory(str_Export_folderpath);
                }
                System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

                foreach (string str_FileName in filenames)
                {
                    using (Stream stream = asm.GetManifestResourceStream("UPDATEFW." + "ExternalLibraries." + str_FileName))
                    {
                        byte[] bytes = new byte[(int)stream.Length];
                        stream.Read(bytes, 0, (int)stream.Length);
                        using (FileStream fileStream = new FileStream(str_Export_folderpath + "\\" + str_FileName, FileMode.Create))
                        {
                            fileStream.Write(bytes, 0, (int)stream.Length);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Compares the versions numerically by component, so "1.0.9" is lower than "1.0.10". A
        /// string that is not a valid version throws to the caller.
        /// </summary>
        public static bool CheckVersion(string str_LocalVer, string str_UpdateVer)
        {
            Version version1 = new Version(str_LocalVer);
            Version version2 = new Version(str_UpdateVer);
            return version1 < version2;
        }

        /// <summary>
        /// Returns true only when the key exists. It is opened writable, so a denied open throws
        /// instead of returning false.
        /// </summary>
        public static bool CheckIsMCP()
        {
            string keyPath = @"SOFTWARE\WOW6432Node\MSI\One Dragon Center\Component\Battery Optimizer";
            using (RegistryKey regkey = Registry.LocalMachine.OpenSubKey(keyPath, true))
            {
                if (regkey != null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns defaultValue when the value is missing, when the key is absent (GetValue yields
        /// null), or when reading throws.
        /// </summary>
        private static object GetRegValue(string keyName, string valueName, object defaultValue = null)
        {
            try
            {
                object value = Registry.GetValue(keyName, valueName, defaultValue);
                return value ?? defaultValue;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);  // 暫時不修改報錯邏輯，只用此 debug 幫助定位錯誤
            }

            return defaultValue;
        }

        /// <summary>
        /// Classifies the CPU by matching "Model N" inside an identifier such as "Intel64 Family 6
        /// Model 154 Stepping 3", which gives AlderLake_P. The first branch that matches wins. An
        /// empty identifier, or one that matches no branch, gives OtherProcessor.
        /// </summary>
        public static CPU_CodeName GetCpuTypeByIdentifier(string CpuIdentifier = "")
        {
            string strCpuIdentifier = string.IsNullOrEmpty(CpuIdentifier)? (string)GetRegValue(REG_CPU, "Identifier", "") : CpuIdentifier;
            // An extra identifier fragment from the registry that also classifies as RaptorLake.
            // It is only used when non-empty, because an empty fragment would match every
            // identifier.
            string CPU_MODEL_189_Filter = (string)GetRegValue(REG_NB_Root, "CPU_Identifier", "");

            if (!string.IsNullOrEmpty(strCpuIdentifier))
            {
                if (strCpuIdentifier.IgnoreCaseContains("Model 183") || strCpuIdentifier.IgnoreCaseContains("Model 186") ||
                    (!string.IsNullOrEmpty(CPU_MODEL_189_Filter) && strCpuIdentifier.IgnoreCaseContains(CPU_MODEL_189_Filter)))
                {
                    return CPU_CodeName.RaptorLake;
                }
                else if (strCpuIdentifier.IgnoreCaseContains("Model 151"))
                {
                    return CPU_CodeName.AlderLake_S;
                }
                else if (strCpuIdentifier.IgnoreCaseContains("Model 154"))
                {
                    return CPU_CodeName.AlderLake_P;
                }
                else if (strCpuIdentifier.IgnoreCaseContains("Model 141"))
                {
                    return CPU_CodeName.TigerLake_H;
                }
                else if (strCpuIdentifier.IgnoreCaseContains("Model 140"))
                {
                    return CPU_CodeName.TigerLake_U;
                }
                else if (strCpuIdentifier.IgnoreCaseContains("Model 165"))
                {
                    return CPU_CodeName.CometLake_H;
                }
                else if (strCpuIdentifier.IgnoreCaseContains("Model 126") || strCpuIdentifier.IgnoreCaseContains("Model 125"))
                {
                    return CPU_CodeName.IceLake;
                }
                return CPU_CodeName.OtherProcessor;
            }
            else
            {
                return CPU_CodeName.OtherProcessor;
            }
        }

        /// <summary>
        /// 获取本地的网络连接状态
        /// </summary>
        /// <param name="conState"></param>
        /// <param name="reder"></param>
        /// <returns>true代表连接正常，如果不是true，拔掉网线就会返回为false</returns>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int conState, int reder);
        /// <summary>
        /// 判断网络是否连接
        /// </summary>
        /// <returns>true代表连接正常，如果不是true，拔掉网线就会返回为false</returns>
        public static bool IsConnectedToInternet()
        {
            // Only the return value is used; the connection flags written to rt are ignored.
            int rt = 0;
            return InternetGetConnectedState(out rt, 0);
        }


        /// <summary>
        /// Downloads a zip into the startup folder, unpacks it there and deletes it. It then
        /// launches DOWNLOADTPM.exe, passing along the first command-line argument if one was
        /// given.
        /// </summary>
        public static void DownloadCheckTPM(string str_FileName)
        {
            string str_StartupPath = Application.StartupPath;
            // The old copy is removed first, so the launched executable comes from the new
            // archive.
            if (File.Exists(Path.Combine(str_StartupPath, "DOWNLOADTPM.exe")))
            {
                try
                {
                    File.Delete(Path.Combine(str_StartupPath, "DOWNLOADTPM.exe"));
                }
                catch { }
            }

            HttpDownloadFile http = new HttpDownloadFile();

            // The trailing slash on the base URL keeps Path.Combine from inserting a backslash
            // between it and the file name.
            http.DownloadToFile(Path.Combine("https://download.example/uti_exe/" , str_FileName), Path.Combine(str_StartupPath, str_FileName));

            // Nothing is unpacked or launched if the download left no file.
            if (File.Exists(Path.Combine(str_StartupPath, str_FileName)))
            {
                System.Threading.Thread.Sleep(500);
                FileProcess.Unzip(Path.Combine(str_StartupPath, str_FileName), str_StartupPath);
                System.Threading.Thread.Sleep(1000);
                File.Delete(Path.Combine(str_StartupPath, str_FileName));
                System.Threading.Thread.Sleep(1000);
                var args = Environment.GetCommandLineArgs();
                Process.Start(Path.Combine(str_StartupPath, "DOWNLOADTPM.exe"), args.Length >= 2 ? args[1] : "");
            }
        }

        /// <summary>
        /// Reads the HDD image serial from the OEM log folder under System32 and returns "non-OEM"
        /// if the file is absent or reading fails.
        /// </summary>
        public static string GetHdiVersion()//取得 HDI
        {
            string strBuf1 = "non-OEM";

            try
            {
                // Turns off WOW64 file system redirection so that a 32-bit process sees the real
                // System32 rather than SysWOW64.
                Wow64EnableWow64FsRedirection(false);
                string strHddImageVerPath = (Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\oobe\\OEM\\Log");
                if (Directory.Exists(strHddImageVerPath))
                {
                    if (File.Exists(Path.Combine(strHddImageVerPath, "HddImageSN.txt")))
                    {
                        strBuf1 = File.ReadAllText(Path.Combine(strHddImageVerPath, "HddImageSN.txt")).Trim();
                    }
                }
            }
            catch
            {
            }
            // Redirection is turned back on outside the try block, so it is restored even after an
            // exception.
            Wow64EnableWow64FsRedirection(true);
            return strBuf1;
        }
        
        /// <summary>
        /// Reads data block 233 through the named-pipe client, sets bit 0 of its first byte, and
        /// writes the block back. All failures are ignored.
        /// </summary>
        public static void SetECFromNamedPipeClientLib()
        {

            try
            {
                // If the first connection attempt returns false, the connection is retried once,
                // and the second result is not checked.
                if (!NamedPipeClientLib.NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero))
                    NamedPipeClientLib.NativeNamedPipeClient.ConnectNamedPipeServer(IntPtr.Zero);

                bool res = false;

                byte[] u8_WMIBytes = NamedPipeClientLib.NativeNamedPipeClient.WMI2.Get_Data(233, out res);
                // The block is written back only when the read reported success. Reading first
                // keeps the block's other bytes and bits unchanged.
                if (res)
                {
                    u8_WMIBytes[0] = ByteExtensions.SetBit(u8_WMIBytes[0], 0, true);
                    NamedPipeClientLib.NativeNamedPipeClient.WMI2.Set_Data(233, u8_WMIBytes);
                }
            }
            catch
            {

            }
        }



    }
}
