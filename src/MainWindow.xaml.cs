/*
 * Shows a firmware-update prompt whose texts, button captions and download host are chosen at
 * construction from App.AppName, App.field_Name and the current UI culture, then runs the update
 * once the user confirms while on AC power. Confirming starts a WinForms timer that moves a
 * simulated progress bar on the UI thread, and a BackgroundWorker whose DoWork downloads an
 * archive into App.str__temp_path, unpacks it, runs App.FileName with App.Arguments and waits for
 * it to exit, leaving one of four result-code strings in e.Result. RunWorkerCompleted stops the
 * timer, passes that code to CWebClient and swaps the progress bar for the finish button.
 * bool_updating, true from start until completion, makes the window refuse to close.
 * bool_updateFinish, set from the result, decides whether the finish button forces a system
 * shutdown before the process exits.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Diagnostics;
using System.Net;
using OneDC_Updater.CS;



namespace UPDATEFW
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// True from the moment btn_OK_Click starts the worker until Bw_RunWorkerCompleted runs;
        /// while it is true, MainWindow_Closing cancels every close request, so the window cannot
        /// be dismissed mid-update.
        /// </summary>
        bool bool_updating = false;
        /// <summary>
        /// Assigned only in Bw_RunWorkerCompleted and true only when the worker's result string is
        /// "0x000001"; btn_finish_Click reads it to decide whether to start a forced shutdown.
        /// </summary>
        bool bool_updateFinish = false;

        /// <summary>
        /// A WinForms timer whose Tick events are raised through the UI thread's message loop, so
        /// T_Tick may change proBar without marshalling. Its interval is chosen in btn_OK_Click,
        /// and it is stopped and disposed either by T_Tick when the bar reaches 100 or by
        /// Bw_RunWorkerCompleted, whichever runs first.
        /// </summary>
        System.Windows.Forms.Timer t_tick = new System.Windows.Forms.Timer();
        /// <summary>檔案更新中訊息</summary>
        string str_updating = "";
        /// <summary>檔案更新完成訊息</summary>
        string str_update_finish = "";
        /// <summary>交流電源訊息</summary>
        string str_AC_status = "";
        /// <summary>API下載連結網址</summary>
        string str_download_path = "https://download.vendor.example/bos_exe/nb/";

        /// <summary>
        /// Runs once the window's Win32 handle exists; before this point WindowInteropHelper.Handle
        /// is IntPtr.Zero, so the Cfunction.SetWindowExToolWindow call and the message hook cannot
        /// be moved into the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            Cfunction.SetWindowExToolWindow(new WindowInteropHelper(this).Handle);


            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            // From here on every Win32 message sent to this window passes through WndProc before
            // WPF handles it.
            source.AddHook(WndProc);
        }

        /// <summary>
        /// C#消息核心輪詢.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            

            // Returning zero without setting handled leaves every message to the normal WPF
            // processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// InitializeComponent must run first because GetCurrentUILanguage and SizeChange write to
        /// controls and to the Width and Height it sets up. GetCurrentUILanguage also fixes
        /// str_download_path here, before any click can start the worker that reads it.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            Closing += MainWindow_Closing;

            GetCurrentUILanguage();

            SizeChange();

            Focus();
            // The window itself is focused first so that keyboard focus can then land on btn_OK
            // inside it.
            btn_OK.Focus();

            // ServicePointManager.SecurityProtocol is a process-wide setting; assigning it in the
            // constructor puts it in place before Bw_DoWork starts any download.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            // The same call with the same path appears in Bw_DoWork's finally block, so each
            // session both begins and ends with it.
            Cfunction.DeleteSrcFolder(App.str__temp_path);
        }

        /// <summary>
        /// Cancelling here refuses Close() calls and system close commands such as Alt+F4 while
        /// bool_updating is true; once Bw_RunWorkerCompleted clears the flag, closes proceed
        /// normally.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (bool_updating) 
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Starts the update only when PowerLineStatus is Online. Offline and Unknown both fall
        /// through to the message box, whose text str_AC_status is still empty for any AppName that
        /// GetCurrentUILanguage does not recognise.
        /// </summary>
        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.Forms.SystemInformation.PowerStatus.PowerLineStatus == System.Windows.Forms.PowerLineStatus.Online) 
            {
                proBar.Visibility = Visibility.Visible;
                // Collapsing both buttons keeps this handler and btn_later_Click from running
                // again during the update, so T_Tick is subscribed only once and only one worker
                // is ever started.
                btn_OK.Visibility = btn_later.Visibility = Visibility.Collapsed;
                t_tick.Tick += T_Tick;

                tb_tip.VerticalAlignment = VerticalAlignment.Center;
                // str_updating was filled by GetCurrentUILanguage; for an app and field
                // combination it does not match, the string is still "" and the tip goes blank.
                tb_tip.Text = str_updating;

                // The bar advances one unit per tick and stops at 100, so the interval fixes the
                // fill time: 1300 ms gives about 130 s, 2700 ms about 270 s and the default 900 ms
                // about 90 s. The bar is not driven by the worker's real progress.
                if (App.AppName == "15CK" && App.field_Name == "field_9")
                {
                    t_tick.Interval = 1300;
                }
                else if (App.AppName == "14DK_BIOS")
                {
                    t_tick.Interval = 2700;
                }
                else if (App.AppName == "1585_BIOS")
                {
                    t_tick.Interval = 1300;
                }
                else
                {
                    t_tick.Interval = 900;
                }

                t_tick.Enabled = true;
                t_tick.Start();

                // Set before RunWorkerAsync, and the completion handler can only run later on this
                // same UI thread, so no close request can slip in between starting the worker and
                // raising the flag.
                bool_updating = true;

                // A BackgroundWorker created on the UI thread raises RunWorkerCompleted back on
                // that thread, which is what lets Bw_RunWorkerCompleted stop the WinForms timer
                // and touch controls.
                var bw = new BackgroundWorker();
                bw.DoWork += Bw_DoWork;
                bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
                bw.RunWorkerAsync();
            }
            else 
            {
                // Nothing is started on this path, so the user can plug in the adapter and press
                // OK again.
                MessageBox.Show(str_AC_status);
            }

            
        }

        /// <summary>
        /// Worked trace: at Value 99 a tick raises it to 100; the next tick takes the else branch,
        /// pins the value at 100 and stops and disposes the timer, so the timer ends one tick after
        /// the bar fills.
        /// </summary>
        private void T_Tick(object sender, EventArgs e)
        {
            if (proBar.Value < 100)
            {
                proBar.Value += 1;
            }
            else 
            {
                // Keeps the bar at exactly 100 even if Value reached or passed it by another
                // route.
                proBar.Value = 100;

                t_tick.Stop();
                t_tick.Enabled = false;
                t_tick.Dispose();
            }
        }

        /// <summary>
        /// Runs on the UI thread after DoWork returns, whatever its outcome. The timer is stopped
        /// here even if T_Tick already stopped it, because the worker often finishes before the bar
        /// fills.
        /// </summary>
        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            t_tick.Stop();
            t_tick.Enabled = false;
            t_tick.Dispose();

            // Clearing the flag before the UI is updated re-enables closing the window from here
            // on.
            bool_updating = false;

            // For the 15CK app with field_9 the flag is always false; for every other app it is
            // true only when the result is "0x000001", so each failure code leaves it false.
            if (App.AppName == "15CK" && App.field_Name == "field_9")
            {
                CWebClient.WriteHotfixVersion = false;
            }
            else
            {
                CWebClient.WriteHotfixVersion = Convert.ToString(e.Result) == "0x000001";
            }
            
            // WriteHotfixVersion is assigned just before this call, so anything the call reads
            // from that flag reflects this run. Every return path of Bw_DoWork's try and catch
            // stores a result string before it ends.
            CWebClient.WebClient_Send(App.AppName, e.Result.ToString());

            // Example: "0x000001" sets the flag true; "0x0000a3", "0x0000a4" or "0x0000a5" leave
            // it false, so btn_finish_Click will not start a shutdown.
            bool_updateFinish = Convert.ToString(e.Result) == "0x000001";

            this.Dispatcher.Invoke(() =>
            {
                // The failure text is English in every culture and embeds the raw code, e.g. a
                // result of "0x0000a4" shows "Update Fail (error code: 0x0000a4).".
                tb_tip.Text = bool_updateFinish ? str_update_finish : "Update Fail (error code: "+e.Result.ToString()+").";
                tb_tip.VerticalAlignment = VerticalAlignment.Center;

                proBar.Visibility = Visibility.Hidden;
                // btn_finish first becomes visible here, so btn_finish_Click can only run after
                // the outcome and bool_updateFinish are known.
                btn_finish.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Runs on a thread-pool thread and must not touch controls; it reads only App values and
        /// str_download_path, which the constructor has already fixed. Each path leaves one result
        /// string: "0x0000a3" when no downloaded file is found, "0x0000a4" when App.FileName is
        /// missing after unpacking, "0x000001" after the launched program exits, and "0x0000a5" on
        /// any exception.
        /// </summary>
        private void Bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The temp folder is prepared before downloading because the save path lies inside
                // it.
                FileProcess.CreateTempFolder(App.str__temp_path);

                //download
                HttpDownloadFile bigFileDownloader = new HttpDownloadFile();
                // The URL is str_download_path followed by App.str_download_path_filename, and the
                // file is saved under that same name inside the temp folder; for a filename
                // "a.zip" the save path is App.str__temp_path + "\a.zip", which is exactly the
                // path tested next.
                bigFileDownloader.DownloadToFile(str_download_path + App.str_download_path_filename, App.str__temp_path + @"\" + App.str_download_path_filename);   //url, save

                //file is  exit???
                if (System.IO.File.Exists(App.str__temp_path + @"\" + App.str_download_path_filename))  //模式說明:(1)，也就是先把ZIP Decompression檔(Unzip.. 檔案)解壓縮
                {
                    // The one-second sleeps here, after unpacking and before the launch add about
                    // three seconds to a successful run; they block only the worker thread, so the
                    // UI and the progress timer keep running.
                    System.Threading.Thread.Sleep(1000);
                    //UnZip process
                    FileProcess.Unzip(App.str__temp_path + @"\" + App.str_download_path_filename, App.str__temp_path);
                    System.Threading.Thread.Sleep(1000);
                }
                else
                {
                    //File download error.
                    e.Result = "0x0000a3";
                    // Returning from inside try still runs the finally block, so the temp-path
                    // call also happens on this early exit.
                    return;
                }

                //update file and flush
                if (System.IO.File.Exists(App.str__temp_path + @"\" + App.FileName))
                {
                    // Sent before the launch, so any run that gets this far passes two codes to
                    // CWebClient.WebClient_Send: this one now and the final result from
                    // Bw_RunWorkerCompleted.
                    CWebClient.WebClient_Send(App.AppName, "0x000003");  //process is running.
                    System.Threading.Thread.Sleep(1000);

                    ProcessStartInfo startProcessInfo;
                    Process myProcess;

                    startProcessInfo = new ProcessStartInfo();
                    startProcessInfo.FileName = App.FileName;
                    // The launched program runs with the temp folder as its current directory, the
                    // same folder the archive was unpacked into.
                    startProcessInfo.WorkingDirectory = App.str__temp_path;   //for Hotfix.exe get current dir folder.
                    startProcessInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    startProcessInfo.CreateNoWindow = true;
                    // App.Arguments is passed through unchanged as the program's command line.
                    startProcessInfo.Arguments = App.Arguments;
                    myProcess = new Process();
                    myProcess.StartInfo = startProcessInfo;
                    myProcess.Start();
                    // WaitForExit has no timeout, so the worker, and with it the completion
                    // handler and the finish button, waits for as long as the launched program
                    // runs.
                    myProcess.WaitForExit();
                    // The exit code is not read before disposal, so the next line records
                    // "0x000001" whenever the program starts and then exits.
                    myProcess.Dispose();

                    e.Result = "0x000001";
                }
                else
                {
                    //File not exit, Please check.
                    e.Result = "0x0000a4";
                }

            }
            catch
            {
                // Any exception from preparing the folder, downloading, unpacking or starting the
                // program ends here; the exception itself is discarded and only this code reaches
                // the completion handler.
                e.Result = "0x0000a5";
                return;
            }
            finally
            {
                // Runs after every return above, on success, on each failure code and after an
                // exception, and only after the launched program has exited.
                Cfunction.DeleteSrcFolder(App.str__temp_path);
            }
        }

        /// <summary>
        /// Scales the window so it covers the same share of the primary screen that its initial
        /// Width and Height would cover on a 1920x1080 screen at 100 % scaling, then centres it; it
        /// uses the size in effect after InitializeComponent.
        /// </summary>
        private void SizeChange()
        {
            double deviceScreenW = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double deviceScreenH = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            double uiScreenW = SystemParameters.PrimaryScreenWidth;
            double uiScreenH = SystemParameters.PrimaryScreenHeight;

            // Physical pixels per WPF device-independent unit; e.g. 1920 physical pixels reported
            // as 1536 units gives a scale of 1.25.
            double systemUIScale_W = (deviceScreenW / uiScreenW);
            double systemUIScale_H = (deviceScreenH / uiScreenH);

            // Worked example with an initial Width of 800: on 1920 pixels at 1.25 scaling, 800 ×
            // (1920/1920) / 1.25 = 640 units, which is 800 physical pixels; on 3840 pixels at 2.0
            // scaling, 800 × 2 / 2 = 800 units, i.e. 1600 pixels, still the same share of the
            // screen width.
            Width = Width * (deviceScreenW / 1920) / systemUIScale_W;
            Height = Height * (deviceScreenH / 1080) / systemUIScale_H;

            // Centring is done in device-independent units on the primary screen, matching the
            // units that Width, Height, Top and Left use.
            Top = uiScreenH / 2 - Height / 2;
            Left = uiScreenW / 2 - Width / 2;
        }

        /// <summary>
        /// Get lang language and write str_xx_path file TxtBlockAutorun_Context value.
        /// </summary>
        private void GetCurrentUILanguage()
        {
            // A neutral culture ("zh") has no second part; the added '-' makes it empty.
            string[] str = (System.Globalization.CultureInfo.CurrentUICulture.Name + "-").Split('-');
            // With the appended '-', "zh-TW" splits to ["zh","TW",""] and "zh-Hant-HK" to
            // ["zh","Hant","HK",""], so str[1] holds the script or region part and always exists.
            // Any culture whose first part is not "zh", including the invariant culture whose
            // first part is empty, takes this non-Chinese branch.
            if (str[0] != "zh")
            {
                // Only AppName values listed in this chain set any text; an unlisted value leaves
                // str_updating, str_update_finish and str_AC_status at "" and tb_tip with whatever
                // content it already had.
                if (App.AppName == "15CK")
                {
                    // Captions and the AC message are set for every 15CK field, but the tip and
                    // both status texts below only for field_9 and field_10; any other field_Name
                    // leaves those strings empty.
                    btn_OK.Content = btn_finish.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_AC_status = "Please connect the AC power adapter.";

                    if (App.field_Name == "field_9")
                    {
                        // field_9 texts describe the BIOS update; the field_10 branch uses
                        // matching wording for the EC firmware update and a shorter finish
                        // message.
                        tb_tip.Text = "Critical Update Notification" + Environment.NewLine + "A new BIOS & EC firmware has been released to fix the random system crash under heavy loads. Select “OK” to start the BIOS auto-update, or get the latest update from the PELRAVEL website manually." + Environment.NewLine + Environment.NewLine + "! Keep the AC power & the network connection during the entire auto-update process." + Environment.NewLine + "! System shutdown is needed during the update, ends all running programs before starting the firmware update process.";

                        str_updating = "The BIOS update process is ongoing, please wait until the update is complete." + Environment.NewLine + Environment.NewLine + "! The fans will run at full speed to prevent the notebook from overheat." + Environment.NewLine + "! The BIOS update process will require a period of time.";
                        str_update_finish = "Select “OK“ to complete the BIOS update and have the system shut down." + Environment.NewLine + Environment.NewLine + "! Press the power button to turn on the system after the system shuts down." + Environment.NewLine + "! First-time system power on after BIOS update will take some time during initialization. ";
                    }
                    else if (App.field_Name == "field_10")
                    {
                        tb_tip.Text = "Critical Update Notification" + Environment.NewLine + "A new BIOS & EC firmware has been released to fix the random system crash under heavy loads. Select “OK” to start the EC firmware auto-update, or get the latest update from the PELRAVEL website manually." + Environment.NewLine + Environment.NewLine + "! Keep the AC power & the network connection during the entire auto-update process." + Environment.NewLine + "! System shutdown is needed during the update, ends all running programs before starting the firmware update process.";
                        str_updating = "The EC firmware update process is ongoing, please wait until the update is complete." + Environment.NewLine + Environment.NewLine + "! The fans will run at full speed to prevent the notebook from overheat.";
                        str_update_finish = "Select “OK“ to complete the EC firmware update and have the system shut down." + Environment.NewLine + Environment.NewLine + "! Press the power button to turn on the system again later.";
                    }
                }
                else if (App.AppName == "1571_BIOS")
                {
                    // This is the only app that labels btn_later "Later" rather than "Cancel"; its
                    // notice also carries the AC-adapter reminder that str_AC_status repeats when
                    // the power check fails.
                    tb_tip.Text = "Critical Update Notification:" + Environment.NewLine + Environment.NewLine + "Your notebook needs a BIOS update to fix a touch panel related problem."
                        + "Click on \"OK\" to continue the BIOS update process." + Environment.NewLine + Environment.NewLine + "! Please connect the AC power adapter.";
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Later";
                    str_updating = "! Keep the AC power connected & do not run other tasks." + Environment.NewLine + Environment.NewLine + "! The fans will run at full speed to prevent the notebook from overheat."
                        + Environment.NewLine + Environment.NewLine + "! The BIOS update process will require a period of time.";  //updating
                    str_update_finish = "The notebook will shutdown to complete the BIOS update process." + Environment.NewLine + Environment.NewLine + "Please press the power button to power on the notebook after the system shutdown and the power button is not flashing."; //finish
                    str_AC_status = "Please connect the AC power adapter.";
                }
                else if (App.AppName == "15G1_EC")
                {
                    // 15G1_EC, 17K5_BIOS, 1545_BIOS, 17Q1_BIOS and 17Q2_BIOS share the same notes,
                    // buttons and three-minute wording and differ only in the sentence stating
                    // what the new firmware improves.
                    tb_tip.Text = "Notification" + Environment.NewLine + "A new firmware has been released to optimize the thermal fan settings, PELRAVEL recommended getting the update to enjoy a better system experience."
                        + Environment.NewLine + Environment.NewLine + "Select \"OK\" to start the update, or select \"Cancel\" to stop, and get the update manually from the PELRAVEL website." + Environment.NewLine + Environment.NewLine + "! Keep the AC power & the network connection during the entire update process"
                        + Environment.NewLine + "Notes:" + Environment.NewLine + ("　1. During the update process, the system will be locked and shut down once complete. Please close all running programs before starting the update." + Environment.NewLine)
                        + ("　2. Manually press the power button to start the system after the update." + Environment.NewLine);
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_updating = "Updating..." + Environment.NewLine + "Thermal fan will run at its maximum speed and the whole update will take within 3 min, please wait.";
                    str_update_finish = "Select \"OK\" and wait until the system shuts down with the power button LED stops flashing completely." 
                        + Environment.NewLine + Environment.NewLine + "! Press the power button to turn on the system after the system shuts down."
                        + Environment.NewLine + "! First-time system power on after BIOS update usually takes some time to initialize.";
                    str_AC_status = "Please connect the AC power adapter.";
                }
                else if (App.AppName == "17K5_BIOS" || App.AppName == "1545_BIOS")
                {
                    // Both AppName values in this condition get one shared set of texts.
                    tb_tip.Text = "Notification" + Environment.NewLine + "A new firmware has been released to optimize the memory performance, PELRAVEL recommended getting the update to enjoy a better system experience."
                        + Environment.NewLine + Environment.NewLine + "Select \"OK\" to start the update, or select \"Cancel\" to stop, and get the update manually from the PELRAVEL website."
                        + Environment.NewLine + Environment.NewLine + "! Keep the AC power & the network connection during the entire update process"
                        + Environment.NewLine + "Notes:" + Environment.NewLine + ("　1. During the update process, the system will be locked and shut down once complete. Please close all running programs before starting the update." + Environment.NewLine)
                        + ("　2. Manually press the power button to start the system after the update." + Environment.NewLine);
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_updating = "Updating..." + Environment.NewLine + "Thermal fan will run at its maximum speed and the whole update will take within 3 min, please wait.";
                    str_update_finish = "Select \"OK\" and wait until the system shuts down with the power button LED stops flashing completely."
                        + Environment.NewLine + Environment.NewLine + "! Press the power button to turn on the system after the system shuts down."
                        + Environment.NewLine + "! First-time system power on after BIOS update usually takes some time to initialize.";
                    str_AC_status = "Please connect the AC power adapter.";
                }
                else if (App.AppName == "17Q1_BIOS")
                {
                    // The 17Q1_BIOS and 17Q2_BIOS branches assign identical English texts.
                    tb_tip.Text = "Notification" + Environment.NewLine + "A new firmware has been released to improve the system stability, PELRAVEL recommended getting the update to enjoy a better system experience."
                        + Environment.NewLine + Environment.NewLine + "Select \"OK\" to start the update, or select \"Cancel\" to stop, and get the update manually from the PELRAVEL website."
                        + Environment.NewLine + Environment.NewLine + "! Keep the AC power & the network connection during the entire update process"
                        + Environment.NewLine + "Notes:" + Environment.NewLine + ("　1. During the update process, the system will be locked and shut down once complete. Please close all running programs before starting the update." + Environment.NewLine)
                        + ("　2. Manually press the power button to start the system after the update." + Environment.NewLine);
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_updating = "Updating..." + Environment.NewLine + "Thermal fan will run at its maximum speed and the whole update will take within 3 min, please wait.";
                    str_update_finish = "Select \"OK\" and wait until the system shuts down with the power button LED stops flashing completely."
                        + Environment.NewLine + Environment.NewLine + "! Press the power button to turn on the system after the system shuts down."
                        + Environment.NewLine + "! First-time system power on after BIOS update usually takes some time to initialize.";
                    str_AC_status = "Please connect the AC power adapter.";
                }
                else if (App.AppName == "14DK_BIOS")
                {
                    // The updating text here states five minutes rather than three; this app's
                    // timer interval of 2700 ms fills the progress bar in about 270 s.
                    tb_tip.Text = "Notification" + Environment.NewLine + "Microsoft enhances system security and delivers more security features in Windows 11 22H2. Please be sure to update BIOS E14DKAMS.115 to ensure compatibility before upgrading to Windows 11 22H2."
                        + Environment.NewLine + Environment.NewLine + "Select \"OK\" to start updating BIOS, or select \"Cancel\" to stop, and get the update manually from the PELRAVEL website." + Environment.NewLine + Environment.NewLine + "! Keep the AC power & the network connection during the entire update process"
                        + Environment.NewLine + "Notes:" + Environment.NewLine + ("　1. During the update process, the system will be locked and shut down once complete. Please close all running programs before starting the update." + Environment.NewLine)
                        + ("　2. Manually press the power button to start the system after the update." + Environment.NewLine);
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_updating = "Updating..." + Environment.NewLine + "! Thermal fan will run at its maximum speed and the whole update will take within 5 min, please wait.";
                    str_update_finish = "Select \"OK\" and wait until the system shuts down completely."
                        + Environment.NewLine + Environment.NewLine + "! Press the power button to turn on the system after the system shuts down."
                        + Environment.NewLine + "! First-time system power on after BIOS update usually takes some time to initialize.";
                    str_AC_status = "Please connect the AC power adapter.";
                }
                else if (App.AppName == "1585_BIOS")
                {
                    // Same three-minute status texts as the other firmware branches; the timer
                    // interval chosen for 1585_BIOS in btn_OK_Click is 1300 ms, so the bar fills
                    // in about 130 s.
                    tb_tip.Text = "Notification" + Environment.NewLine + "A new firmware has been released to optimize setting for NVIDIA graphics, PELRAVEL recommended getting the update to enjoy a better system experience."
                        + Environment.NewLine + Environment.NewLine + "Select \"OK\" to start updating BIOS, or select \"Cancel\" to stop, and get the update manually from the PELRAVEL website." + Environment.NewLine + Environment.NewLine + "! Keep the AC power & the network connection during the entire update process"
                        + Environment.NewLine + "Notes:" + Environment.NewLine + ("　1. During the update process, the system will be locked and shut down once complete. Please close all running programs before starting the update." + Environment.NewLine)
                        + ("　2. Manually press the power button to start the system after the update." + Environment.NewLine);
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_updating = "Updating..." + Environment.NewLine + "! Thermal fan will run at its maximum speed and the whole update will take within 3 min, please wait.";
                    str_update_finish = "Select \"OK\" and wait until the system shuts down with the power button LED stops flashing completely."
                        + Environment.NewLine + Environment.NewLine + "! Press the power button to turn on the system after the system shuts down."
                        + Environment.NewLine + "! First-time system power on after BIOS update usually takes some time to initialize.";
                    str_AC_status = "Please connect the AC power adapter.";
                }
                else if (App.AppName == "13Q1_BIOS")
                {
                    // In this branch 13Q1_BIOS gets Japanese texts for every culture that is not
                    // "zh", English included, while its buttons still read "OK" and "Cancel".
                    tb_tip.Text = "お知らせ" + Environment.NewLine + "新しいファームウェアがリリースされました。" + Environment.NewLine
                        + "ファームウェアをアップデートすることで機能の改善がされます。より良い環境でノートパソコンをご利用いただくためアップデートを推奨いたします。"
                        + Environment.NewLine + Environment.NewLine + "アップデートを開始するには「OK」・停止するには「キャンセル」を選択し、MSIのウェブサイトから手動でアップデートを入手してください。" + Environment.NewLine + Environment.NewLine + "※ファームウェア更新中は、インターネットおよびACアダプターを必ず接続した状態にしてください。"
                        + Environment.NewLine + "注意事項" + Environment.NewLine + ("　1.アップデートを開始する前に、実行中のプログラムをすべて終了してください。" + Environment.NewLine)
                        + ("　2.アップデート処理中は、パソコンの操作ができません。完了すると自動的にシャットダウンされます。" + Environment.NewLine)
                        + ("　3.アップデート後、手動で電源ボタンを押してパソコンを起動してください。" + Environment.NewLine);
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_updating = "ファームウェア更新中…" + Environment.NewLine + "※ファームウェア更新中はファンが最大回転数で動作します。更新作業は3分前後で完了します。更新作業完了まで今しばらくお待ちください。";
                    str_update_finish = "「OK」を選択し、本体左側側面にある電源LEDの点滅が止まり、パソコンがシャットダウンするまでお待ちください。"
                        + Environment.NewLine + Environment.NewLine + "完全にシャットダウンしたことを確認したら、電源ボタンを押してパソコンを起動させます。"
                        + Environment.NewLine + "※ファームウェア更新後の初回電源投入時は、通常の起動より多少の時間がかかります。パソコンが起動するまで電源ボタンを押さないようご注意ください。";
                    // The AC message for this app is also in Japanese, so a failed power check in
                    // btn_OK_Click shows Japanese text.
                    str_AC_status = "ACアダプターを接続してください。";
                }
                else if (App.AppName == "17Q2_BIOS")
                {
                    // Same texts as the 17Q1_BIOS branch above.
                    tb_tip.Text = "Notification" + Environment.NewLine + "A new firmware has been released to improve the system stability, PELRAVEL recommended getting the update to enjoy a better system experience."
                        + Environment.NewLine + Environment.NewLine + "Select \"OK\" to start the update, or select \"Cancel\" to stop, and get the update manually from the PELRAVEL website."
                        + Environment.NewLine + Environment.NewLine + "! Keep the AC power & the network connection during the entire update process"
                        + Environment.NewLine + "Notes:" + Environment.NewLine + ("　1. During the update process, the system will be locked and shut down once complete. Please close all running programs before starting the update." + Environment.NewLine)
                        + ("　2. Manually press the power button to start the system after the update." + Environment.NewLine);
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_updating = "Updating..." + Environment.NewLine + "Thermal fan will run at its maximum speed and the whole update will take within 3 min, please wait.";
                    str_update_finish = "Select \"OK\" and wait until the system shuts down with the power button LED stops flashing completely."
                        + Environment.NewLine + Environment.NewLine + "! Press the power button to turn on the system after the system shuts down."
                        + Environment.NewLine + "! First-time system power on after BIOS update usually takes some time to initialize.";
                    str_AC_status = "Please connect the AC power adapter.";
                }
            }
            else
            {
                // Chinese branch: a second part of TW, Hant, HK, MO or CHT selects
                // traditional-character texts; anything else, such as CN, SG, Hans or the empty
                // part produced by plain "zh", selects simplified-character texts.
                if (App.AppName == "15CK")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // Captions and the AC message are set for any 15CK field, while the tip
                        // and status texts depend on field_Name as in the non-Chinese branch.
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_AC_status = "請連接AC電源供應器";

                        if (App.field_Name == "field_9")
                        {
                            tb_tip.Text = "重要更新通知" + Environment.NewLine + "新版本BIOS 和 EC韌體修正系統高負載下隨機當機的問題。" + Environment.NewLine + "選擇“確定”開始BIOS 自動更新，或另外至微星官網手動取得最新版更新。"
                                + Environment.NewLine + Environment.NewLine + "！在整個自動更新過程中保持電源和網絡連線不中斷。" + Environment.NewLine + "！自動更新過程需要關機，在開始更新前先關閉所有正在運行的程序。";

                            str_updating = "BIOS 更新正在進行中，請稍等。" + Environment.NewLine + Environment.NewLine + "！更新過程中風扇會全速運轉防止機台過熱。" + Environment.NewLine + "！BIOS更新過程需要一段時間。";
                            str_update_finish = "選擇“確定”以完成 BIOS 更新並關閉系統。" + Environment.NewLine + Environment.NewLine + "！系統關閉後，按電源按鈕打開系統。" + Environment.NewLine + "！BIOS 更新後首次開機會需要一些時間初始化。";
                        }
                        else if (App.field_Name == "field_10")
                        {
                            tb_tip.Text = "重要更新通知" + Environment.NewLine + "新版本BIOS 和 EC韌體修正系統高負載下隨機當機的問題。" + Environment.NewLine + "選擇“確定”開始EC韌體自動更新，或另外至微星官網手動取得最新版更新。"
                                + Environment.NewLine + Environment.NewLine + "！在整個自動更新過程中保持電源和網絡連線不中斷。" + Environment.NewLine + "！自動更新過程需要關機，在開始更新前先關閉所有正在運行的程序。";
                            str_updating = "EC韌體更新過程正在進行中，請等待更新完成。"
                                + Environment.NewLine + Environment.NewLine + "！更新過程中風扇會全速運轉防止機台過熱。";
                            str_update_finish = "選擇“確定”完成 EC 韌體更新並關閉系統。"
                                + Environment.NewLine + Environment.NewLine + "！關機後需再次按下電源按鈕啟動系統。";
                        }
                    }
                    else
                    {
                        // Only the simplified-character branches of 15CK and 1571_BIOS replace
                        // str_download_path with the alternate host; all other apps keep the
                        // default host under every culture. Because this runs in the constructor,
                        // Bw_DoWork always reads the final value.
                        str_download_path = "https://download-cn.vendor.example/bos_exe/nb/";
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_AC_status = "请连接AC电源供应器";

                        // Same field_9 and field_10 split as the traditional branch, with
                        // simplified characters.
                        if (App.field_Name == "field_9")
                        {
                            tb_tip.Text = "重要更新通知" + Environment.NewLine + "新版本BIOS 和 EC韧体修正系统高负载下随机当机的问题。" + Environment.NewLine + "选择“确定”开始BIOS 自动更新，或另外至微星官网手动取得最新版更新。"
                                + Environment.NewLine + Environment.NewLine + "！在整个自动更新过程中保持电源和网络联机不中断。" + Environment.NewLine + "！自动更新过程中需要关机，在开始更新前先关闭所有正在运行的程序。";

                            str_updating = "BIOS 更新正在进行中，请稍等。" + Environment.NewLine + Environment.NewLine + "！更新过程中风扇会全速运转防止机台过热。" + Environment.NewLine + "！BIOS更新过程需要一段时间。";
                            str_update_finish = "选择“确定”以完成 BIOS 更新并关闭系统。" + Environment.NewLine + Environment.NewLine + "！系统关闭后，按电源按钮打开系统。" + Environment.NewLine + "！BIOS 更新后首次开机会需要一些时间初始化。";
                        }
                        else if (App.field_Name == "field_10")
                        {
                            tb_tip.Text = "重要更新通知" + Environment.NewLine + "新版本BIOS 和 EC韧体修正系统高负载下随机当机的问题。" + Environment.NewLine + "选择“确定”开始EC韧体自动更新，或另外至微星官网手动取得最新版更新。"
                                + Environment.NewLine + Environment.NewLine + "！在整个自动更新过程中保持电源和网络联机不中断。" + Environment.NewLine + "！自动更新过程中需要关机，在开始更新前先关闭所有正在运行的程序。";
                            str_updating = "EC韧体更新过程正在进行中，请等待更新完成。"
                                + Environment.NewLine + Environment.NewLine + "！更新过程中风扇会全速运转防止机台过热。";
                            str_update_finish = "选择“确定”完成 EC 韧体更新并关闭系统。"
                                + Environment.NewLine + Environment.NewLine + "！关机后需再次按下电源按钮启动系统。";
                        }
                    }
                }
                else if (App.AppName == "1571_BIOS")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // Traditional-character version of the 1571_BIOS texts, again labelling
                        // btn_later with a "later" caption instead of "cancel".
                        tb_tip.Text = "重要更新通知:" + Environment.NewLine + Environment.NewLine + "您的筆記型電腦需要更新BIOS以修正觸控面板的相關問題。請按\"確定\"開始BIOS更新程序。"
                            + Environment.NewLine + Environment.NewLine + "! 請連接AC電源供應器。";
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "稍後";
                        str_updating = "! 請保持AC電源供應器連接的狀態 & 不要執行其他程式或軟體。"
                            + Environment.NewLine + Environment.NewLine + "! 更新過程中風扇會全速運轉防止機台過熱。" + Environment.NewLine + Environment.NewLine
                            + "! BIOS更新過程需要一段時間。";  //updating
                        str_update_finish = "接下來系統會關機來完成BIOS更新程序。" + Environment.NewLine + Environment.NewLine + "請在系統關機而且電源鍵不再閃爍以後按下電源鍵執行開機。";//finish
                        str_AC_status = "請連接AC電源供應器";
                    }
                    else
                    {
                        // Second of the two places that switch str_download_path to the alternate
                        // host; this happens only for simplified-character cultures.
                        str_download_path = "https://download-cn.vendor.example/bos_exe/nb/";
                        tb_tip.Text = "重要更新通知:" + Environment.NewLine + Environment.NewLine + "您的笔记本电脑需要更新BIOS以修正触控面板的相关问题。请按\"确定\"开始BIOS更新程序。"
                            + Environment.NewLine + Environment.NewLine + "! 请连接AC电源供应器。";
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "稍后";
                        str_updating = "! 请保持AC电源供应器连接的状态 & 不要执行其他程式或软体。"
                            + Environment.NewLine + Environment.NewLine + "! 更新过程中风扇会全速运转防止机台过热。" + Environment.NewLine + Environment.NewLine
                            + "! BIOS更新过程需要一段时间。";  //updating
                        str_update_finish = "接下来系统会关机来完成BIOS更新程序。" + Environment.NewLine + Environment.NewLine + "请在系统关机且电源键不闪烁后按电源键给笔记本开机。";//finish
                        str_AC_status = "请连接AC电源供应器";
                    }
                }
                else if (App.AppName == "15G1_EC")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // Traditional-character texts for 15G1_EC; the download host stays at its
                        // default here.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韌體已發布，此版本針對散熱風扇設置做了優化，微星建議您取得此更新來享有更好的系統體驗。"
                            + Environment.NewLine + Environment.NewLine + "選擇\"確定\"開始更新，或選擇\"取消\"停止更新並另外至微星官網手動取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整個自動更新過程中保持電源和網絡連線不中斷"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新過程中系統將被鎖定並在更新完成後自動關機，開始前請先結束所有運行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成後請手動按下電源鍵重新開機進系統。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_updating = "更新進行中…" + Environment.NewLine + "更新時風扇會於最高轉數下運作，本更新耗時約3分鐘，請稍作等待。";
                        str_update_finish = "點選\"確定\"等待系統關機至電源LED燈號完全停止閃爍。"
                            + Environment.NewLine + Environment.NewLine + "！ 系統關機後，手動按下電源鍵啟動系統。"
                            + Environment.NewLine + "！ 韌體更新後首次開機通常會花費較長時間執行初始化，請稍作等待。";
                        str_AC_status = "請連接AC電源供應器";
                    }
                    else
                    {
                        // Simplified-character 15G1_EC texts keep the default download host,
                        // unlike 15CK and 1571_BIOS.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韧体已发布，此版本针对散热风扇设置做了优化，微星建议您取得此更新来享有更好的系统体验。"
                            + Environment.NewLine + Environment.NewLine + "选择\"确定\"开始更新，或选择\"取消\"停止更新并另外至微星官网手动取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整个更新过程中保持电源和网络连线不中断"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新过程中系统将被锁定并在更新完成后自动关机，开始前请先结束所有运行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成后请手动按下电源键重新启动进系统。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_updating = "更新进行中…" + Environment.NewLine + "更新时风扇会于最高转数下运作，本更新耗时约3分钟，请稍作等待。";
                        str_update_finish = "点选\"确定\"等待系统关机至电源LED灯号完全停止闪烁。"
                            + Environment.NewLine + Environment.NewLine + "！ 系统关机后，手动按下电源键启动系统。"
                            + Environment.NewLine + "！ 韧体更新后首次开机通常会花费较长时间执行初始化，请稍作等待。";
                        str_AC_status = "请连接AC电源供应器";
                    }

                }
                else if (App.AppName == "17K5_BIOS" || App.AppName == "1545_BIOS")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // Both AppName values of this condition share these traditional-character
                        // texts.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韌體已發布，此版本針對記憶體效能進行優化，微星建議您取得此更新來享有更好的系統體驗。"
                            + Environment.NewLine + Environment.NewLine + "選擇\"確定\"開始更新，或選擇\"取消\"停止更新並另外至微星官網手動取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整個自動更新過程中保持電源和網絡連線不中斷"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新過程中系統將被鎖定並在更新完成後自動關機，開始前請先結束所有運行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成後請手動按下電源鍵重新開機進系統。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_updating = "更新進行中…" + Environment.NewLine + "更新時風扇會於最高轉數下運作，本更新耗時約3分鐘，請稍作等待。";
                        str_update_finish = "點選\"確定\"等待系統關機至電源LED燈號完全停止閃爍。"
                            + Environment.NewLine + Environment.NewLine + "！ 系統關機後，手動按下電源鍵啟動系統。"
                            + Environment.NewLine + "！ 韌體更新後首次開機通常會花費較長時間執行初始化，請稍作等待。";
                        str_AC_status = "請連接AC電源供應器";
                    }
                    else
                    {
                        // Simplified-character texts shared by both AppName values of this
                        // condition.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韧体已发布，此版本针对内存效能进行优化，微星建议您取得此更新来享有更好的系统体验。"
                            + Environment.NewLine + Environment.NewLine + "选择\"确定\"开始更新，或选择\"取消\"停止更新并另外至微星官网手动取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整个更新过程中保持电源和网络连线不中断"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新过程中系统将被锁定并在更新完成后自动关机，开始前请先结束所有运行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成后请手动按下电源键重新启动进系统。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_updating = "更新进行中…" + Environment.NewLine + "更新时风扇会于最高转数下运作，本更新耗时约3分钟，请稍作等待。";
                        str_update_finish = "点选\"确定\"等待系统关机至电源LED灯号完全停止闪烁。"
                            + Environment.NewLine + Environment.NewLine + "！ 系统关机后，手动按下电源键启动系统。"
                            + Environment.NewLine + "！ 韧体更新后首次开机通常会花费较长时间执行初始化，请稍作等待。";
                        str_AC_status = "请连接AC电源供应器";
                    }
                }
                else if (App.AppName == "17Q1_BIOS")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // Traditional-character texts for 17Q1_BIOS; the 13Q1_BIOS and 17Q2_BIOS
                        // branches below assign the same strings.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韌體已發布，此版本針對系統穩定性進行優化，微星建議您取得此更新來享有更好的系統體驗。"
                            + Environment.NewLine + Environment.NewLine + "選擇\"確定\"開始更新，或選擇\"取消\"停止更新並另外至微星官網手動取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整個自動更新過程中保持電源和網絡連線不中斷"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新過程中系統將被鎖定並在更新完成後自動關機，開始前請先結束所有運行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成後請手動按下電源鍵重新開機進系統。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_updating = "更新進行中…" + Environment.NewLine + "更新時風扇會於最高轉數下運作，本更新耗時約3分鐘，請稍作等待。";
                        str_update_finish = "點選\"確定\"等待系統關機至電源LED燈號完全停止閃爍。"
                            + Environment.NewLine + Environment.NewLine + "！ 系統關機後，手動按下電源鍵啟動系統。"
                            + Environment.NewLine + "！ 韌體更新後首次開機通常會花費較長時間執行初始化，請稍作等待。";
                        str_AC_status = "請連接AC電源供應器";
                    }
                    else
                    {
                        // Simplified-character texts for 17Q1_BIOS, repeated unchanged for
                        // 13Q1_BIOS and 17Q2_BIOS.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韧体已发布，此版本针对系统稳定性进行优化，微星建议您取得此更新来享有更好的系统体验。"
                            + Environment.NewLine + Environment.NewLine + "选择\"确定\"开始更新，或选择\"取消\"停止更新并另外至微星官网手动取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整个更新过程中保持电源和网络连线不中断"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新过程中系统将被锁定并在更新完成后自动关机，开始前请先结束所有运行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成后请手动按下电源键重新启动进系统。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_updating = "更新进行中…" + Environment.NewLine + "更新时风扇会于最高转数下运作，本更新耗时约3分钟，请稍作等待。";
                        str_update_finish = "点选\"确定\"等待系统关机至电源LED灯号完全停止闪烁。"
                            + Environment.NewLine + Environment.NewLine + "！ 系统关机后，手动按下电源键启动系统。"
                            + Environment.NewLine + "！ 韧体更新后首次开机通常会花费较长时间执行初始化，请稍作等待。";
                        str_AC_status = "请连接AC电源供应器";
                    }
                }
                else if (App.AppName == "14DK_BIOS")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // As in the English branch, 14DK_BIOS states five minutes in its updating
                        // text and its finish text omits the LED sentence that the other apps
                        // include.
                        tb_tip.Text = "通知" + Environment.NewLine + "微軟於Windows 11 22H2提升了系統安全性並導入更多安全性功能，更新Windows 11 22H2之前，請務必更新BIOS E14DKAMS.115以確保系統相容性。"
                            + Environment.NewLine + Environment.NewLine + "選擇\"確定\"開始更新BIOS，或選擇\"取消\"停止更新並另外至微星官網手動取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整個自動更新過程中保持電源和網絡連線不中斷"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新過程中系統將被鎖定並在更新完成後自動關機，開始前請先結束所有運行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成後請手動按下電源鍵重新開機進系統。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_updating = "更新進行中…" + Environment.NewLine + "更新時風扇會於最高轉數下運作，本更新耗時約5分鐘，請稍作等待。";
                        str_update_finish = "點選\"確定\"等待系統完全關機。"
                            + Environment.NewLine + Environment.NewLine + "！ 系統關機後，手動按下電源鍵啟動系統。"
                            + Environment.NewLine + "！ 韌體更新後首次開機通常會花費較長時間執行初始化，請稍作等待。";
                        str_AC_status = "請連接AC電源供應器";
                    }
                    else
                    {
                        // Simplified-character counterpart of the 14DK_BIOS texts, with the same
                        // five-minute wording.
                        tb_tip.Text = "通知" + Environment.NewLine + "微软于Windows 11 22H2提升了系统安全性并导入更多安全性功能，更新Windows 11 22H2之前，请务必更新BIOS E14DKAMS.115以确保系统兼容性。"
                            + Environment.NewLine + Environment.NewLine + "选择\"确定\"开始更新BIOS，或选择\"取消\"停止更新并另外至微星官网手动取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整个更新过程中保持电源和网络连线不中断"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新过程中系统将被锁定并在更新完成后自动关机，开始前请先结束所有运行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成后请手动按下电源键重新启动进系统。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_updating = "更新进行中…" + Environment.NewLine + "更新时风扇会于最高转数下运作，本更新耗时约5分钟，请稍作等待。";
                        str_update_finish = "点选\"确定\"等待系统完全关机。"
                            + Environment.NewLine + Environment.NewLine + "！ 系统关机后，手动按下电源键启动系统。"
                            + Environment.NewLine + "！ 韧体更新后首次开机通常会花费较长时间执行初始化，请稍作等待。";
                        str_AC_status = "请连接AC电源供应器";
                    }
                }
                else if (App.AppName == "1585_BIOS")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // Traditional-character texts for 1585_BIOS, whose progress timer runs at
                        // 1300 ms per tick.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS韌體提供NVIDIA GPU設定優化已正式發佈，微星建議您取得此更新來享有更好的系統體驗。"
                            + Environment.NewLine + Environment.NewLine + "選擇\"確定\"開始更新BIOS，或選擇\"取消\"停止更新並另外至微星官網手動取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整個自動更新過程中保持電源和網絡連線不中斷"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新過程中系統將被鎖定並在更新完成後自動關機，開始前請先結束所有運行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成後請手動按下電源鍵重新開機進系統。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_updating = "更新進行中…" + Environment.NewLine + "更新時風扇會於最高轉數下運作，本更新耗時約3分鐘，請稍作等待。";
                        str_update_finish = "點選\"確定\"等待系統關機至電源LED燈號完全停止閃爍。"
                            + Environment.NewLine + Environment.NewLine + "！ 系統關機後，手動按下電源鍵啟動系統。"
                            + Environment.NewLine + "！ 韌體更新後首次開機通常會花費較長時間執行初始化，請稍作等待。";
                        str_AC_status = "請連接AC電源供應器";
                    }
                    else
                    {
                        // Simplified-character texts for 1585_BIOS; the download host stays at its
                        // default.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS韧体提供NVIDIA GPU设定优化已正式发布，微星建议您取得此更新来享有更好的系统体验。"
                            + Environment.NewLine + Environment.NewLine + "选择\"确定\"开始更新BIOS，或选择\"取消\"停止更新并另外至微星官网手动取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整个更新过程中保持电源和网络连线不中断"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新过程中系统将被锁定并在更新完成后自动关机，开始前请先结束所有运行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成后请手动按下电源键重新启动进系统。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_updating = "更新进行中…" + Environment.NewLine + "更新时风扇会于最高转数下运作，本更新耗时约3分钟，请稍作等待。";
                        str_update_finish = "点选\"确定\"等待系统关机至电源LED灯号完全停止闪烁。"
                            + Environment.NewLine + Environment.NewLine + "！ 系统关机后，手动按下电源键启动系统。"
                            + Environment.NewLine + "！ 韧体更新后首次开机通常会花费较长时间执行初始化，请稍作等待。";
                        str_AC_status = "请连接AC电源供应器";
                    }
                }
                else if (App.AppName == "13Q1_BIOS")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // Under a Chinese culture 13Q1_BIOS gets Chinese texts, unlike the
                        // Japanese texts it gets under every other culture.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韌體已發布，此版本針對系統穩定性進行優化，微星建議您取得此更新來享有更好的系統體驗。"
                            + Environment.NewLine + Environment.NewLine + "選擇\"確定\"開始更新，或選擇\"取消\"停止更新並另外至微星官網手動取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整個自動更新過程中保持電源和網絡連線不中斷"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新過程中系統將被鎖定並在更新完成後自動關機，開始前請先結束所有運行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成後請手動按下電源鍵重新開機進系統。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_updating = "更新進行中…" + Environment.NewLine + "更新時風扇會於最高轉數下運作，本更新耗時約3分鐘，請稍作等待。";
                        str_update_finish = "點選\"確定\"等待系統關機至電源LED燈號完全停止閃爍。"
                            + Environment.NewLine + Environment.NewLine + "！ 系統關機後，手動按下電源鍵啟動系統。"
                            + Environment.NewLine + "！ 韌體更新後首次開機通常會花費較長時間執行初始化，請稍作等待。";
                        str_AC_status = "請連接AC電源供應器";
                    }
                    else
                    {
                        // Simplified-character texts for 13Q1_BIOS, identical to those of
                        // 17Q1_BIOS.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韧体已发布，此版本针对系统稳定性进行优化，微星建议您取得此更新来享有更好的系统体验。"
                            + Environment.NewLine + Environment.NewLine + "选择\"确定\"开始更新，或选择\"取消\"停止更新并另外至微星官网手动取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整个更新过程中保持电源和网络连线不中断"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新过程中系统将被锁定并在更新完成后自动关机，开始前请先结束所有运行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成后请手动按下电源键重新启动进系统。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_updating = "更新进行中…" + Environment.NewLine + "更新时风扇会于最高转数下运作，本更新耗时约3分钟，请稍作等待。";
                        str_update_finish = "点选\"确定\"等待系统关机至电源LED灯号完全停止闪烁。"
                            + Environment.NewLine + Environment.NewLine + "！ 系统关机后，手动按下电源键启动系统。"
                            + Environment.NewLine + "！ 韧体更新后首次开机通常会花费较长时间执行初始化，请稍作等待。";
                        str_AC_status = "请连接AC电源供应器";
                    }
                }
                else if (App.AppName == "17Q2_BIOS")
                {
                    if ((str[1] == "TW") || (str[1] == "Hant") || (str[1] == "HK") || (str[1] == "MO") || (str[1] == "CHT"))
                    {
                        // Traditional-character texts for 17Q2_BIOS, identical to those of
                        // 17Q1_BIOS.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韌體已發布，此版本針對系統穩定性進行優化，微星建議您取得此更新來享有更好的系統體驗。"
                            + Environment.NewLine + Environment.NewLine + "選擇\"確定\"開始更新，或選擇\"取消\"停止更新並另外至微星官網手動取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整個自動更新過程中保持電源和網絡連線不中斷"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新過程中系統將被鎖定並在更新完成後自動關機，開始前請先結束所有運行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成後請手動按下電源鍵重新開機進系統。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_updating = "更新進行中…" + Environment.NewLine + "更新時風扇會於最高轉數下運作，本更新耗時約3分鐘，請稍作等待。";
                        str_update_finish = "點選\"確定\"等待系統關機至電源LED燈號完全停止閃爍。"
                            + Environment.NewLine + Environment.NewLine + "！ 系統關機後，手動按下電源鍵啟動系統。"
                            + Environment.NewLine + "！ 韌體更新後首次開機通常會花費較長時間執行初始化，請稍作等待。";
                        str_AC_status = "請連接AC電源供應器";
                    }
                    else
                    {
                        // Simplified-character texts for 17Q2_BIOS, identical to those of
                        // 17Q1_BIOS.
                        tb_tip.Text = "通知" + Environment.NewLine + "新版BIOS 韧体已发布，此版本针对系统稳定性进行优化，微星建议您取得此更新来享有更好的系统体验。"
                            + Environment.NewLine + Environment.NewLine + "选择\"确定\"开始更新，或选择\"取消\"停止更新并另外至微星官网手动取得更新。" + Environment.NewLine + Environment.NewLine + "！ 在整个更新过程中保持电源和网络连线不中断"
                            + Environment.NewLine + "注意：" + Environment.NewLine + ("　1. 更新过程中系统将被锁定并在更新完成后自动关机，开始前请先结束所有运行的程序。" + Environment.NewLine)
                            + ("　2. 更新完成后请手动按下电源键重新启动进系统。" + Environment.NewLine);
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_updating = "更新进行中…" + Environment.NewLine + "更新时风扇会于最高转数下运作，本更新耗时约3分钟，请稍作等待。";
                        str_update_finish = "点选\"确定\"等待系统关机至电源LED灯号完全停止闪烁。"
                            + Environment.NewLine + Environment.NewLine + "！ 系统关机后，手动按下电源键启动系统。"
                            + Environment.NewLine + "！ 韧体更新后首次开机通常会花费较长时间执行初始化，请稍作等待。";
                        // An AppName matched by none of the Chinese branches leaves every status
                        // string empty, just as in the non-Chinese branch.
                        str_AC_status = "请连接AC电源供应器";
                    }

                }
            }
            
        }

        /// <summary>
        /// Lets the user drag the borderless window by the image. DragMove throws an
        /// InvalidOperationException unless the left mouse button is down, for example when another
        /// button's press raises this event, and the empty catch keeps that from ending the
        /// application.
        /// </summary>
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            try
            {
                this.DragMove();
            }
            catch
            {
            }
        }

        private void btn_narrow_Click(object sender, RoutedEventArgs e)
        {
            // Minimising affects only the window; the worker and the progress timer keep running.
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// btn_later is collapsed as soon as an update starts, so this runs only while
        /// bool_updating is false. With no App.TC_Notice the process ends at once through
        /// Environment.Exit(0), which skips the Closing event; otherwise only this window is
        /// closed.
        /// </summary>
        private void btn_later_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;

            if (App.TC_Notice == null)
            {
                Environment.Exit(0);
            }
            else 
            {
                Close();
            }
            
        }

        private void btn_finish_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Collapsed;

            if (bool_updateFinish) 
            {
                // Runs only after a successful result; shutdown.exe's -f forces running
                // applications to close, -s shuts down and -t 0 removes the delay. After a failure
                // the app simply exits below.
                Process.Start(@"C:\WINDOWS\system32\shutdown.exe", "-f -s -t 0");
            }

            if (App.TC_Notice != null)
            {
                // Closes App.TC_Notice when it exists, the same window whose presence
                // btn_later_Click tests.
                App.TC_Notice.Close();
            }

            // The exit code is 0 for both success and failure, so callers cannot tell the outcome
            // from it.
            Environment.Exit(0);
        }
    }

}
