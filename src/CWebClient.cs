/*
 * Reports an application result to a remote registration endpoint without blocking the caller. The
 * query carries the product identifier from Cfunction.GetProductInfo, the app name and a feedback
 * code. When the request ends, the completion handler may record the hotfix version and exit the
 * process, depending on two static flags that Cfunction.SetUpdateLaterCount sets before it calls
 * WebClient_Send.
 */
namespace UPDATEFW
{
    public class CWebClient
    {
        /// <summary>
        /// Both flags must be set before WebClient_Send starts the request, because the completion
        /// handler reads them only when the request ends.
        /// </summary>
        public static bool SetHotfixVerAndCloseAP = false;
        public static bool WriteHotfixVersion = false;

        #region WebClient_Send
        /// <summary>
        /// Only the most recent client is held here; the completion handler disposes whatever this
        /// field refers to when it runs.
        /// </summary>
        private static System.Net.WebClient client_Get;

        /// <summary>
        /// An empty App_Name sends nothing, so the completion handler never runs and no hotfix
        /// version is written.
        /// </summary>
        public static void WebClient_Send(string App_Name, string FeedbackSuccess)
        {
            if (App_Name != "")
            {

                client_Get = new System.Net.WebClient();

                //加入預設Proxy
                System.Net.IWebProxy defaultWebProxy = System.Net.WebRequest.GetSystemWebProxy();
                defaultWebProxy.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
                client_Get.Proxy = defaultWebProxy;


                client_Get.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                client_Get.Encoding = System.Text.Encoding.UTF8;
                client_Get.DownloadStringCompleted += new System.Net.DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
                try
                {
                    client_Get.DownloadStringAsync(new System.Uri("https://register.example/ap_register/REGISTER_KEY_PLACEHOLDER/" + Cfunction.GetProductInfo() + "?app=" + App_Name + "&" + App.field_Name + "=" + FeedbackSuccess));
                }
                catch { }
            }
        }
        /// <summary>
        /// Runs whether the request succeeded or failed, since e.Error is never examined.
        /// </summary>
        private static void client_DownloadStringCompleted(object sender, System.Net.DownloadStringCompletedEventArgs e)
        {
            client_Get.Dispose();
            if (WriteHotfixVersion)
            {
                Cfunction.SetHotfixVersion(SetHotfixVerAndCloseAP);
            }
        }
        #endregion WebClient_Send
    }
}
