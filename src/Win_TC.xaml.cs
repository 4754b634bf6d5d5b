/*
 * Window that offers a software update and installs it. The constructor chooses the display
 * strings from the UI culture, sizes and centres the window, and clears the temp folder. The OK
 * button starts a BackgroundWorker that downloads an archive into App.str__temp_path, unzips it,
 * runs the extracted installer silently and stores a result code. The completion handler then
 * shows success or the code. A WinForms timer moves the progress bar on its own clock, apart from
 * real progress, and the bool_updating flag blocks closing the window while the worker runs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Forms;
using OneDC_Updater.CS;
using System.Threading;
using System.Diagnostics;
using System.Net;

namespace UPDATEFW
{
    public partial class Win_TC : Window
    {

        #region TC 變數
        // 進度條計時器
        private System.Windows.Forms.Timer tick = new System.Windows.Forms.Timer();
        // 判斷語言使用變數
        string str_updating = "";                    // Updating語言使用變數
        /// <summary>
        /// Filled by GetCurrentUILanguage. It is shown when the worker reports success.
        /// </summary>
        string str_update_finish = "";                  // Update finish語言使用變數
        /// <summary>
        /// Set before the worker starts and cleared in the completion handler. Win_TC_Closing reads
        /// it.
        /// </summary>
        private bool bool_updating = false;             // ProBar運作中 bool
        /// <summary>
        /// Public result flag. It is true only when the worker reported "0x000001".
        /// </summary>
        public bool bool_updateFinish = false;

        //下載連結
        private string str_download_path = "https://download.vendor.example/uti_exe/";
        //下載zip名稱
        private string str_TC_Zip_FileName = "TrueColor_4.6.0.017.zip";

        #endregion



        // HWND的回傳值
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook attached below returns zero and never sets handled, so every window message
            // still gets default handling.
            Cfunction.SetWindowExToolWindow(new WindowInteropHelper(this).Handle);
            (PresentationSource.FromVisual(this) as HwndSource).AddHook(WndProc);
        }

        // HWND回呼處理程序
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        #region 初始設定
        public Win_TC()
        {
            InitializeComponent();
            // Closing is wired before anything else so the update guard applies for the window's
            // whole life.
            Closing += Win_TC_Closing;
            GetCurrentUILanguage();
            SizeChange();
            this.Focus();
            btn_OK.Focus();
            //暫存刪除為避免先前檔名衝突
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            // Clears leftovers from an earlier run so the download and extraction start from an
            // empty folder.
            Cfunction.DeleteSrcFolder(App.str__temp_path);
        }

        private void Win_TC_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps the window open until the worker finishes, even when the
            // close comes from the system menu or Alt+F4.
            if (bool_updating)
            {
                e.Cancel = true;
                return;
            }
        }

        #endregion


        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {

            tb_tip.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            tb_tip.Text = str_updating;
            btn_OK.Visibility = Visibility.Hidden;
            btn_later.Visibility = Visibility.Hidden;
            proBar.Visibility = Visibility.Visible;
            // One step of 1 every 850 ms, so the bar takes about 85 seconds to reach 100 and then
            // stops, however long the real work takes.
            tick.Interval = 850;
            tick.Tick += new EventHandler(T_Tick);
            tick.Enabled = true;
            tick.Start();

            // The flag is raised before RunWorkerAsync so a close request arriving right after the
            // click is already refused.
            bool_updating = true;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += bw_DoWork;
            bw.RunWorkerCompleted += bw_RunWorkerCompleted;
            bw.RunWorkerAsync();

        }

        #region 執行完畢結束

        // 執行完畢, 關閉 progressbar, 顯示完成按鈕
        private void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // 停止計時
            tick.Stop();
            // The timer may already have been stopped and disposed by T_Tick if the bar reached
            // 100 first.
            tick.Enabled = false;
            tick.Dispose();

            bool_updating = false;

            //Tip文字寫入
            bool_updateFinish = Convert.ToString(e.Result) == "0x000001";
            // A BackgroundWorker started from the UI thread raises this event on that thread, so
            // the Dispatcher call runs the block on the same thread.
            this.Dispatcher.Invoke(
            new Action(delegate
            {
                // Any code other than "0x000001" is shown as-is in the failure text, for example
                // "Update Fail (error code: 0x0000a3)."
                tb_tip.Text = bool_updateFinish ? str_update_finish : "Update Fail (error code: " + e.Result.ToString() + ").";
                tb_tip.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                proBar.Visibility = Visibility.Hidden;
                btn_finish.Visibility = Visibility.Visible;
            })
            );
        }

        #endregion

        #region 執行緒 動作
        /// <summary>
        /// Runs off the UI thread and always leaves a code in e.Result. It sets "0x0000a3" when the
        /// download left no file, "0x0000a4" when no installer was extracted, "0x0000a5" on any
        /// exception and "0x000001" after the installer exits. The finally block removes the temp
        /// folder on every path.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {

            try
            {
                
                // Its boolean result is ignored. A failure here shows up later as a missing file
                // or an exception.
                OneDC_Updater.CS.FileProcess.CreateTempFolder(App.str__temp_path);

     
                OneDC_Updater.CS.HttpDownloadFile httpDownload = new HttpDownloadFile();
                httpDownload.DownloadToFile(str_download_path + str_TC_Zip_FileName, App.str__temp_path + @"\" + str_TC_Zip_FileName);
                

                // Only the presence of the file is checked, not its size or content.
                if (System.IO.File.Exists(App.str__temp_path + @"\" + str_TC_Zip_FileName))
                {
                    Thread.Sleep(1000);
                    OneDC_Updater.CS.FileProcess.Unzip(App.str__temp_path + @"\" + str_TC_Zip_FileName, App.str__temp_path);
                    Thread.Sleep(1000);
                }
                else
                {
                    e.Result = "0x0000a3";
                    return;
                }



                // This rewrites the field itself, so from here on it holds the .exe name. Replace
                // changes every "zip" in the name, and here that is just the extension.
                str_TC_Zip_FileName = str_TC_Zip_FileName.Replace("zip", "exe");

                if (System.IO.File.Exists(App.str__temp_path + @"\" + str_TC_Zip_FileName))
                {
                    // The installer is started by its bare file name in WorkingDirectory, with the
                    // "/S" argument and a hidden window.
                    ProcessStartInfo processStartInfo = new ProcessStartInfo() { FileName = str_TC_Zip_FileName, WorkingDirectory = App.str__temp_path, WindowStyle = ProcessWindowStyle.Hidden, CreateNoWindow = true, Arguments = "/S" };
                    Process pro = Process.Start(processStartInfo);
                    // Success is reported once the installer exits. Its exit code is not read.
                    pro.WaitForExit();
                    pro.Dispose();

                    e.Result = "0x000001";
                }
                else
                {
                    e.Result = "0x0000a4";
                }

                
            }
            catch
            {
                e.Result = "0x0000a5";
            }
            finally
            {
                // Runs after every return, including the early one, so the downloaded archive and
                // the extracted files never stay behind.
                Cfunction.DeleteSrcFolder(App.str__temp_path);
            }
        }
        #endregion

        #region ProBar 設定

        // 進度條滴答更新上升
        private void T_Tick(object sender, EventArgs e)
        {
            // Caps the bar at 100 and stops the timer so it no longer ticks.
            if (this.proBar.Value >= 100)
            {
                this.proBar.Value = 100;
                tick.Stop();
                tick.Enabled = false;
                tick.Dispose();
                return;
            }
            this.proBar.Value += 1;


        }

        #endregion
        #region 視窗大小視窗位置
        // 根據螢幕解析度改變視窗大小位置
        private void SizeChange()
        {
            // Screen gives physical pixels and SystemParameters gives DPI-scaled units, so their
            // ratio is the display scaling factor. At 3840 pixels wide and 200% scaling, the zoom
            // is 2 and Width*(3840/1920)/2 leaves Width unchanged. At 1920 and 100%, Width is also
            // unchanged.
            double dScreenWidth = Screen.PrimaryScreen.Bounds.Width;
            double dScreenHeight = Screen.PrimaryScreen.Bounds.Height;
            double dRealWidth = SystemParameters.PrimaryScreenWidth;
            double dRealHeight = SystemParameters.PrimaryScreenHeight;
            double dZoomWidth = dScreenWidth / dRealWidth;
            double dZoomHeight = dScreenHeight / dRealHeight;

            this.Width = this.Width * (dScreenWidth / 1920) / dZoomWidth;
            this.Height = this.Height * (dScreenHeight / 1080) / dZoomHeight;
            // Centres the window within the primary screen's scaled work units.
            this.Top = (dRealHeight / 2) - (this.Height / 2);
            this.Left = (dRealWidth / 2) - (this.Width / 2);
        }
        #endregion
        #region 取得語系
        private void GetCurrentUILanguage()
        {
            // Examples: "zh-TW" splits to ["zh","TW",""], "zh-Hant-HK" gives "Hant" in the second
            // slot, and "en-US" fails the first test and gets English.
            string str_language = System.Globalization.CultureInfo.CurrentUICulture.Name;
            // A neutral culture ("zh") has no second part; the added '-' makes it empty.
            string[] words = (str_language + "-").Split('-');

            // Every culture that is not Chinese falls to English.
            if (words[0] != "zh")
            {
                tb_tip.Text = "Software Update Notification:" + System.Environment.NewLine
                              + System.Environment.NewLine + "True Color 4.6.17.0 fixed system unstable after adjusting customized settings." + System.Environment.NewLine
                              + "Select \"OK\" to auto-update, or get the latest update from the Vendor website manually.";
                btn_finish.Content = btn_OK.Content = "OK";
                btn_later.Content = "Later";
                str_updating = "! Keep the AC power & the network connection during the entire auto-update process.";
                str_update_finish = "Update Complete.";
            }
            else if (words[1] == "TW" || words[1] == "Hant" || words[1] == "HK" || words[1] == "MO" || words[1] == "CHT")
            {
                tb_tip.Text = "軟體更新通知:" + System.Environment.NewLine
                            + System.Environment.NewLine + "新版本True Color 4.6.17.0 已修正在調整自定義設定後系統不穩定的問題" + System.Environment.NewLine
                            + "選擇\"確定\"開始自動更新，或另外至廠商官網手動取得最新版更新。";
                btn_finish.Content = btn_OK.Content = "確定";
                btn_later.Content = "延後";
                str_updating = "！在整個自動更新過程中保持電源和網路連線不中斷。";
                str_update_finish = "更新完成";


            }
            else
            {
                tb_tip.Text = "软件更新通知:" + System.Environment.NewLine
                            + System.Environment.NewLine + "新版本True Color 4.6.17.0 已修正在调整自定义设定后系统不稳定的问题" + System.Environment.NewLine
                            + "选择\"确定\"开始自动更新，或另外至厂商官网手动取得最新版更新。";
                btn_finish.Content = btn_OK.Content = "确定";
                btn_later.Content = "延后";
                str_updating = "！在整个自动更新过程中保持电源和网路连线不中断。";
                str_update_finish = "更新完成";

            }
        }

        #endregion



        #region 主頁 Function

        // 上方工具列-左鍵按下
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left button is not pressed, and the empty catch ignores
            // that.
            base.OnMouseLeftButtonDown(e);
            try
            {
                DragMove();
            }
            catch
            {

            }
        }

        // 縮小 按鈕-滑鼠左鍵點下
        private void btn_narrow_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        // 提醒後退出
        private void btn_later_Click(object sender, RoutedEventArgs e)
        {
            // Same Close path as finish, so while an update runs the Closing guard cancels it.
            this.Close();
        }

        // 完成後退出
        private void btn_finish_Click(object sender, RoutedEventArgs e)
        {
            Close();

        }
        #endregion




    }
}
