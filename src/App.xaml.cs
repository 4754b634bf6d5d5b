/*
 * Runs at startup and decides whether this updater needs to act on the machine at all. It first
 * registers a resolver that loads missing assemblies from resources embedded in the executable. It
 * then refreshes a registry entry through Cfunction when RemindRegister.exe is present. Next it
 * checks the model: 15K1 units on a RaptorLake CPU are judged by their BIOS version, and 17S1/17S2
 * units by a PowerSaver registry value. Each branch that acts reports through CWebClient and
 * returns early. All other paths end at Cfunction.SetHotfixVersion(true). The static fields hold
 * state shared with the windows, such as AppName.
 */
using System;
using System.Windows;
using System.Threading;
using System.Reflection;
using System.IO;
using System.Net;
using System.Diagnostics;
using Microsoft.Win32;

namespace UPDATEFW
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {           

            // The handler must be registered before any code touches a type from an embedded
            // library, because the runtime raises this event only when normal probing fails.
            AppDomain.CurrentDomain.AssemblyResolve += (sender1, args) =>
            {
                var thisAssembly = Assembly.GetEntryAssembly();

                var assemblyName = String.Format("{0}.ExternalLibraries.{1}.dll", thisAssembly.EntryPoint.DeclaringType.Namespace, new AssemblyName(args.Name).Name);
                try
                {
                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(assemblyName))
                    {
                        if (stream == null)
                        {
                            // Returning null tells the runtime this resolver has no match, so the
                            // load fails in the usual way.
                            return null;
                        }
                        var data = new byte[stream.Length];
                        stream.Read(data, 0, data.Length);
                        return Assembly.Load(data);
                    }
                }
                catch (Exception ex)
                {
                    // Any read or load error is rethrown with the resource name attached and the
                    // original error kept as the inner exception.
                    throw new System.IO.FileLoadException("Cannot find embedded resource - " + assemblyName, ex);
                }
            };


            string str_reg_path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\MSI\\MSI NBFoundation Service";

            // The refresh below runs only when RemindRegister.exe exists in that folder and
            // Cfunction.CheckVersion accepts its FileVersion together with the fixed version
            // string.
            if (System.IO.File.Exists(System.IO.Path.Combine(str_reg_path, "RemindRegister.exe")) && Cfunction.CheckVersion(FileVersionInfo.GetVersionInfo(System.IO.Path.Combine(str_reg_path, "RemindRegister.exe")).FileVersion, "1.0.2102.2201"))
            {
                try
                {
                    Cfunction.ExportResource(str_reg_path);


                    string sRegPath = "SOFTWARE\\WOW6432Node\\MSI\\One Dragon Center\\NB";
                    // The key is opened writable under HKLM. Missing rights throw here, and the
                    // empty catch below swallows that along with any other failure in this block.
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(sRegPath, true);
                    if (key != null)
                    {
                        // Passing false makes a missing registerSuccess value a no-op instead of
                        // an exception.
                        key.DeleteValue("registerSuccess", false);
                        key.SetValue("Barcode", Cfunction.GetProductInfo(), RegistryValueKind.String);
                        key.Dispose();
                    }

                }
                catch { }
            }

            if (Cfunction.CheckModelName("15K1"))
            {
                try
                {
                    string file_name = "15K1_VarData";
                    field_Name = "field_9";
                    if (Cfunction.GetCpuTypeByIdentifier() == Cfunction.CPU_CodeName.RaptorLake)
                    {
                        // The 15K1_VarData value acts as a run-once marker. Both branches below
                        // write it, so later starts skip this block and fall through to
                        // SetHotfixVersion.
                        if (Registry.GetValue(Cfunction.str_reg_NBFoundation, file_name, null) == null)
                        {
                            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                            string str_now_version = Registry.GetValue("HKEY_LOCAL_MACHINE\\HARDWARE\\DESCRIPTION\\System\\BIOS", "BIOSVersion", "").ToString();

                            // Only the second dot-separated part of the BIOS version is tested:
                            // "A.106.B" yields "106". A version with no dot throws
                            // IndexOutOfRangeException, which the empty catch absorbs.
                            if (str_now_version.Contains("IMS") && (str_now_version.Split('.')[1] == "105" || str_now_version.Split('.')[1] == "106" || str_now_version.Split('.')[1] == "107"))
                            {
                                string output_path = System.Windows.Forms.Application.StartupPath + "\\PatchFile";
                                Cfunction.ExportResource_clearit(output_path);
                                // If the export did not produce clearit.exe, no marker is written
                                // and control falls through to SetHotfixVersion.
                                if (File.Exists(output_path + "\\clearit.exe"))
                                {
                                    Cfunction.ProcessRun(output_path + "\\clearit.exe", "");
                                    // A short pause runs before the folder holding clearit.exe is
                                    // deleted.
                                    Thread.Sleep(500);
                                    Cfunction.DeleteSrcFolder(output_path);

                                    // The marker records which version part was handled and the
                                    // outcome, for example "106_True".
                                    Registry.SetValue(Cfunction.str_reg_NBFoundation, file_name, str_now_version.Split('.')[1] + "_True", RegistryValueKind.String);
                                    CWebClient.SetHotfixVerAndCloseAP = true;
                                    CWebClient.WriteHotfixVersion = true;
                                    AppName = file_name;
                                    CWebClient.WebClient_Send(AppName, str_now_version);
                                    // Returning here skips the SetHotfixVersion call at the end of
                                    // the method.
                                    return;
                                }
                            }
                            else if (str_now_version.Contains("IMS") && (str_now_version.Split('.')[1] == "104"))
                            {
                                // Version part 104 is recorded as "104_False" without running
                                // clearit.exe, and it is reported the same way as the patched
                                // case.
                                Registry.SetValue(Cfunction.str_reg_NBFoundation, file_name, str_now_version.Split('.')[1] + "_False", RegistryValueKind.String);
                                CWebClient.SetHotfixVerAndCloseAP = true;
                                CWebClient.WriteHotfixVersion = true;
                                AppName = file_name;
                                CWebClient.WebClient_Send(AppName, str_now_version);
                                return;
                            }
                        }
                    }
                }
                catch
                {
                }

            }
            else if (Cfunction.CheckModelName("17S1,17S2"))
            {
                try
                {
                    // AppName is set before the registry is read, so it holds "17S_REG" even when
                    // nothing below acts.
                    AppName = "17S_REG";
                    field_Name = "field_9";
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                    string reg_path = "HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\MSI\\MSI Center\\Component\\Base Module\\GeneralSetting";
                    string reg_name = "PowerSaver";

                    // A missing PowerSaver value means nothing is changed, and control falls
                    // through to SetHotfixVersion.
                    if (Registry.GetValue(reg_path, reg_name, null) != null)
                    {
                        string str_now_version = Registry.GetValue(reg_path, reg_name, null).ToString();
                        // A DWORD 0 reads back as "0", so only a nonzero or non-numeric value is
                        // reset to 0 and reported.
                        if (!"0".Equals(str_now_version))
                        {
                            Registry.SetValue(reg_path, reg_name, 0, RegistryValueKind.DWord);
                            CWebClient.SetHotfixVerAndCloseAP = true;
                            CWebClient.WriteHotfixVersion = true;
                            CWebClient.WebClient_Send(AppName, "0x000001");
                            return;
                        }
                    }
                }
                catch
                {
                }
            }
            // This is reached only when no branch above returned early, and also after any
            // swallowed exception.
            Cfunction.SetHotfixVersion(true);
        }

        /// <summary>
        /// AppName is set by the model branches and later passed to WebClient_Send by Win_OEMString
        /// when an update succeeds.
        /// </summary>
        public static string AppName = "";
        public static string str_reg_NBFoundation_UpdateLater = "";
        public static string str_download_path_filename = "";

        public static string FileName = "";
        public static string Arguments = "";
        /// <summary>
        /// Built once at type initialization from the executable's startup folder.
        /// </summary>
        public static string str__temp_path = System.Windows.Forms.Application.StartupPath + "\\UnzipPath";
        public static Win_TC_Notice TC_Notice = null;
        public static MainWindow wnd = null;
        public static string field_Name = "";
    }
}
