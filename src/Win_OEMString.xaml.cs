/*
 * Shows a localized notice that offers a keyboard fix, runs it on request, and shuts the machine
 * down if it succeeds. The caller must fill str_Type11_command (passed to cmd.exe) and str_Type11
 * (text expected in its output) before the user presses OK. The Loaded handler fills the notice
 * text, the button captions and str_update_finish for the current UI language. btn_OK_Click then
 * runs the command, judges its output, reports success through CWebClient and reveals btn_finish.
 * btn_finish forces a shutdown only when bool_updateFinish was set. The window size is scaled from
 * a 1920x1080 design.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Threading;
using System.Windows.Interop;
using System.Windows.Input;
using System.Globalization;

namespace UPDATEFW
{
    /// <summary>
    /// Win_OEMString.xaml 的互動邏輯
    /// </summary>
    public partial class Win_OEMString : Window
    {
        /// <summary>
        /// This is set to true only by btn_OK_Click after a successful run, and btn_finish_Click
        /// reads it to decide whether to shut down.
        /// </summary>
        public bool bool_updateFinish = false;

        /// <summary>
        /// The native window handle exists only from this point on, so the tool-window style and
        /// the message hook are applied here rather than in the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            Cfunction.SetWindowExToolWindow(new WindowInteropHelper(this).Handle);
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        /// <summary>
        /// The hook leaves handled false and returns zero, so every message still reaches normal
        /// WPF processing.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        public string str_Type11 = "";
        public string str_Type11_command = "";
        /// <summary>
        /// This holds the localized success message. It is filled by GetCurrentUILanguage and shown
        /// by btn_OK_Click only when the update succeeded.
        /// </summary>
        private string str_update_finish = "";
        public Win_OEMString()
        {
            InitializeComponent();
            SizeChange();
            this.Focus();
            btn_OK.Focus();
            // The text is filled on Loaded, after InitializeComponent has created the named
            // controls.
            this.Loaded += Win_OEMString_Loaded;
        }

        private void Win_OEMString_Loaded(object sender, RoutedEventArgs e)
        {
            GetCurrentUILanguage();
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {
            tb_tip.VerticalAlignment = VerticalAlignment.Center;
            // OK and Cancel are hidden before the command runs so that neither can be pressed
            // again. Only btn_finish is shown afterwards.
            btn_OK.Visibility = btn_later.Visibility = Visibility.Hidden;
            // "/C" makes cmd.exe run str_Type11_command and then exit. The returned string is the
            // output checked below.
            string str_update = Cfunction.ProcessRun("cmd.exe", "/C " + str_Type11_command);

            Thread.Sleep(100);
            // Success needs both "Done" and the expected str_Type11 text in the captured output.
            // Any other output, including a failed command, leaves bool_updateFinish false and
            // shows "Update Fail.".
            if (str_update.Contains("Done") && str_update.Contains(str_Type11))
            {
                bool_updateFinish = true;
                CWebClient.SetHotfixVerAndCloseAP = false;
                CWebClient.WriteHotfixVersion = true;
                // On success it reports the fixed code "0x000001" under App.AppName, the same code
                // the 17S branch in App sends.
                CWebClient.WebClient_Send(App.AppName, "0x000001");
            }

            tb_tip.Text = bool_updateFinish ? str_update_finish : "Update Fail." ;
            btn_finish.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Scales the designed size by physical resolution relative to 1920x1080, divided by the
        /// DPI ratio, then centers the window. At 2560x1440 with a 1.0 ratio, a width of 600
        /// becomes 600*(2560/1920)/1 = 800. At 3840x2160 with a 2.0 ratio, it stays 600*2/2 = 600.
        /// </summary>
        void SizeChange()
        {
            double dwidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            double dheight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            double width = System.Windows.SystemParameters.PrimaryScreenWidth;
            double height = System.Windows.SystemParameters.PrimaryScreenHeight;
            double tempx = dwidth / width;
            double tempy = dheight / height;
            // Screen.Bounds gives device pixels and SystemParameters gives WPF units, so tempx and
            // tempy undo the scaling the system applies to the window.
            this.Width = (this.Width * (dwidth / 1920) / tempx);
            this.Height = (this.Height * (dheight / 1080) / tempy);
            Top = height / 2 - this.Height / 2;
            Left = width / 2 - this.Width / 2;
        }

        /// <summary>
        /// Picks texts by the language part of the UI culture name. "de-DE" gives "de" and
        /// "zh-Hant-TW" gives "zh". Any language other than zh or de, including the empty invariant
        /// name, falls to default English.
        /// </summary>
        void GetCurrentUILanguage()
        {
            string lang = CultureInfo.CurrentUICulture.Name;
            switch (lang.Split('-')[0])
            {
                default:
                    // The notice text here is replaced in btn_OK_Click by either str_update_finish
                    // or "Update Fail.".
                    tb_tip.Text = "Notification" + System.Environment.NewLine +
                     "A new patch has been released to fix the BACKSLASH/ALT Key with opposite function , Contoso recommended getting the update to enjoy a better system experience." + System.Environment.NewLine + System.Environment.NewLine +
                     "Select \"OK\" to start the update, or select \"Cancel\" to stop." + System.Environment.NewLine + System.Environment.NewLine +
                     "! Keep the AC power & the network connection during the entire update process" + System.Environment.NewLine +
                     "Notes:" + System.Environment.NewLine +
                     "　1. During the update process, the system will be locked and shut down once complete. Please close all running programs before starting the update." + System.Environment.NewLine +
                     "　2. Manually press the power button to start the system after the update." + System.Environment.NewLine;
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Cancel";
                    str_update_finish = "Select \"OK\" and wait until the system shuts down." + System.Environment.NewLine + System.Environment.NewLine +
                                        "! Press the power button to turn on the system after the system shuts down.";
                    break;
                case "zh":
                    // These region and script tags get Traditional Chinese text. Every other zh
                    // culture gets Simplified Chinese, the neutral "zh" too: the added '-' gives
                    // it an empty second part.
                    string S1 = (lang + "-").Split('-')[1];
                    if (S1 == "TW" || S1 == "Hant" || S1 == "HK" || S1 == "MO" || S1 == "CHT")
                    {
                        tb_tip.Text = "通知" + System.Environment.NewLine +
                                         "新版修正已發佈，此版本修正BACKSLASH/ALT Key鍵實際功能與按鍵相反的情況，微星建議您取得此更新來享有更好的系統體驗。" + System.Environment.NewLine + System.Environment.NewLine +

                                         "選擇\"確定\"開始更新，或選擇\"取消\"停止更新。" + System.Environment.NewLine + System.Environment.NewLine +

                                         "！ 在整個自動更新過程中保持電源和網絡連線不中斷" + System.Environment.NewLine +
                                         "注意：" + System.Environment.NewLine +
                                         "　1. 更新過程中系統將被鎖定並在更新完成後自動關機，開始前請先結束所有運行的程序。" + System.Environment.NewLine +
                                         "　2.\u00A0更新完成後請手動按下電源鍵重新開機進系統。" + System.Environment.NewLine;
                        btn_finish.Content = btn_OK.Content = "確定";
                        btn_later.Content = "取消";
                        str_update_finish = "點選\"確定\"等待系統關機。" + System.Environment.NewLine + System.Environment.NewLine +
                                            "！ 系統關機後，手動按下電源鍵啟動系統。";
                    }
                    else
                    {
                        tb_tip.Text = "通知" + System.Environment.NewLine +
                                         "新版修正已发布，此版本修正BACKSLASH/ALT Key键实际功能与按键相反的情况，微星建议您取得此更新来享有更好的系统体验。" + System.Environment.NewLine + System.Environment.NewLine +

                                         "选择\"确定\"开始更新，或选择\"取消\"停止更新。" + System.Environment.NewLine + System.Environment.NewLine +

                                         "！ 在整个更新过程中保持电源和网络连线不中断" + System.Environment.NewLine +
                                         "注意：" + System.Environment.NewLine +
                                         "　1. 更新过程中系统将被锁定并在更新完成后自动关机，开始前请先结束所有运行的程序。" + System.Environment.NewLine +
                                         "　2.\u00A0更新完成后请手动按下电源键重新启动进系统。" + System.Environment.NewLine;
                        btn_finish.Content = btn_OK.Content = "确定";
                        btn_later.Content = "取消";
                        str_update_finish = "点选\"确定\"等待系统关机。" + System.Environment.NewLine + System.Environment.NewLine +
                                            "！ 系统关机后，手动按下电源键启动系统。";
                    }
                        
                break;
                case "de":
                    tb_tip.Text = "Benachrichtigung" + System.Environment.NewLine +
                     "Es wurde ein neuer Patch veröffentlicht, der die BACKSLASH/ALT-Taste mit umgekehrter Funktion behebt. Contoso empfiehlt dieses Update zu installieren, um ein besseres Systemerlebnis zu genießen." + System.Environment.NewLine + System.Environment.NewLine +
                     "Wählen Sie \"OK\", um das Update zu starten oder wählen Sie \"Abbrechen\", um es zu beenden." + System.Environment.NewLine + System.Environment.NewLine +
                     "! Halten Sie die Stromversorgung und die Netzwerkverbindung während des gesamten Aktualisierungsprozesses aufrecht." + System.Environment.NewLine +
                     "Hinweise:" + System.Environment.NewLine +
                     "　1. Während des Aktualisierungsvorgangs wird das System gesperrt und nach Abschluss heruntergefahren. Bitte schließen Sie alle laufenden Programme, bevor Sie das Update starten." + System.Environment.NewLine +
                     "　2. Drücken Sie manuell den Netzschalter, um das System nach der Aktualisierung zu starten." + System.Environment.NewLine;
                    btn_finish.Content = btn_OK.Content = "OK";
                    btn_later.Content = "Abbrechen";
                    str_update_finish = "Wählen Sie \"OK\" und warten Sie, bis das System heruntergefahren ist." + System.Environment.NewLine + System.Environment.NewLine +
                                        "! Drücken Sie den Einschalter, um das System nach dem Herunterfahren wieder einzuschalten.";
                    break;

            }
        }

        void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left button is not down, for example on a right click, and
            // the empty catch ignores that.
            base.OnMouseLeftButtonDown(e);
            try
            {
                DragMove();
            }
            catch
            {
            }
        }

        private void btn_narrow_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btn_later_Click(object sender, RoutedEventArgs e)
        {
            // Cancel closes the window without running the command, so bool_updateFinish stays
            // false.
            this.Visibility = Visibility.Hidden;
            Close();
        }

        private void btn_finish_Click(object sender, RoutedEventArgs e)
        {
            this.Visibility = Visibility.Hidden;
            // "-f -s -t 0" forces running programs to close and shuts down at once. This happens
            // only after a successful update, and otherwise Finish just closes the window.
            if (bool_updateFinish) Process.Start("C:\\WINDOWS\\system32\\shutdown.exe", "-f -s -t 0");

            Close();
        }
    }
}
