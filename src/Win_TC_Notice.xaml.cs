/*
 * Notice window with FAQ links and two ways to dismiss it. The UI culture decides which FAQ
 * addresses, button captions and tip text block are used. Links open through the shell. Both
 * dismiss buttons end the whole process when App.wnd is null and otherwise close only this window.
 * The "no remind" button first writes "True" under the value name in str_reg_remind_tc.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Microsoft.Win32;
using System.Windows.Forms;

namespace UPDATEFW
{
    public partial class Win_TC_Notice: Window
    {
        /// <summary>
        /// Registry value name written by btn_noremind_Click. It is public so it can be assigned
        /// before the button is used, since it starts empty.
        /// </summary>
        public string str_reg_remind_tc = "";
 
        // 判斷語系使用變數
        string str_faq_1_link = "";
        /// <summary>
        /// Set by GetCurrentUILanguage and opened by Hyperlink_2_Click.
        /// </summary>
        string str_faq_2_link = "";

        // HWND的回傳值
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The hook attached below returns zero and never sets handled, so window messages keep
            // their default handling.
            Cfunction.SetWindowExToolWindow(new WindowInteropHelper(this).Handle);
            (PresentationSource.FromVisual(this) as HwndSource).AddHook(WndProc);
        }

        // HWND回呼處理程序
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        #region 建構子
        public Win_TC_Notice()
        {
            InitializeComponent();
            // The language must be set before SizeChange and before any link click, since both
            // link fields start empty.
            GetCurrentUILanguage();
            SizeChange();
            this.Focus();
        }

        #endregion

        #region 視窗大小視窗位置
        // 根據螢幕解析度改變視窗大小位置
        private void SizeChange()
        {
            // Screen bounds are physical pixels and SystemParameters are DPI-scaled units, so
            // their ratio is the scaling factor. For example, 2560 pixels at 125% gives a zoom of
            // 1.28 and Width*(2560/1920)/1.28, which is about Width*1.04.
            double dScreenWidth = Screen.PrimaryScreen.Bounds.Width;
            double dScreenHeight = Screen.PrimaryScreen.Bounds.Height;
            double dRealWidth = SystemParameters.PrimaryScreenWidth;
            double dRealHeight = SystemParameters.PrimaryScreenHeight;
            double dZoomWidth = dScreenWidth / dRealWidth;
            double dZoomHeight = dScreenHeight / dRealHeight;

            this.Width = this.Width * (dScreenWidth / 1920) / dZoomWidth;
            this.Height = this.Height * (dScreenHeight / 1080) / dZoomHeight;
            this.Top = (dRealHeight / 2) - (this.Height / 2);
            this.Left = (dRealWidth / 2) - (this.Width / 2);
        }
        #endregion

        #region 取得語系
        private void GetCurrentUILanguage()
        {
            // For example, "zh-HK" gives ["zh","HK",""], while a culture without a region, such as
            // "zh", gives an empty second part.
            string str_language = System.Globalization.CultureInfo.CurrentUICulture.Name;
            // A neutral culture ("zh") has no second part; the added '-' makes it empty.
            string[] words = (str_language + "-").Split('-');

            if (words[0] != "zh")
            {
                str_faq_1_link = "https://www.vendor.example/faq/faq-5206";
                str_faq_2_link = "https://www.vendor.example/faq/notebook-7518";
                btn_later.Content = "Remind me later";
                btn_noremind.Content = "Don’t remind me again";
                // Each branch makes only its own tip block visible, so the XAML is expected to
                // hide all three at first.
                tb_tip_default.Visibility = Visibility.Visible;

            }
            else if (words[1] == "TW" || words[1] == "Hant" || words[1] == "HK" || words[1] == "MO" || words[1] == "CHT")
            {
                str_faq_1_link = "https://tw.vendor.example/faq/faq-5206";
                str_faq_2_link = "https://tw.vendor.example/faq/notebook-7518";
                btn_later.Content = "稍後提醒我";
                btn_noremind.Content = "不再提醒我";
                tb_tip_zhtw.Visibility = Visibility.Visible;


            }
            else
            {
                str_faq_1_link = "https://cn.vendor.example/faq/faq-5206";
                str_faq_2_link = "https://cn.vendor.example/faq/notebook-7518";
                btn_later.Content = "稍后提醒我";
                btn_noremind.Content = "不再提醒我";
                tb_tip_zhcn.Visibility = Visibility.Visible;

            }
        }

        #endregion



        #region 主頁 Function

        // 上方工具列-左鍵按下
        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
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

        // 藍色字體 FAQ
        private void Hyperlink_1_Click(object sender, RoutedEventArgs e)
        {
            // Process.Start with an address opens it through the shell in the default browser.
            System.Diagnostics.Process.Start(str_faq_1_link);
        }

        // 藍色字體 FAQ
        private void Hyperlink_2_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(str_faq_2_link);
        }

        // 提醒後退出
        private void btn_later_Click(object sender, RoutedEventArgs e)
        {
            
            // With no App.wnd the process ends outright and no Closing handlers run. Otherwise
            // only this window closes.
            if (App.wnd == null)
            {
                System.Environment.Exit(0);
            }
            else
            {
                this.Close();
            }
            
        }

        // 取消提醒寫入註冊碼後退出
        private void btn_noremind_Click(object sender, RoutedEventArgs e)
        {

            // The value is written before the window closes or the process exits, so the choice
            // persists even on the Environment.Exit path. A failed write throws here, before
            // either of those.
            Microsoft.Win32.Registry.SetValue(Cfunction.str_reg_NBFoundation, str_reg_remind_tc, "True", RegistryValueKind.String);
            if (App.wnd == null)
            {
                System.Environment.Exit(0);
            }
            else
            {
                this.Close();
            }
            
        }
        #endregion


    }
}
