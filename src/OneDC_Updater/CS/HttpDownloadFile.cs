using System;
using System.IO;
using System.Net;

namespace OneDC_Updater.CS
{
    public class HttpDownloadFile
    {
        /// <summary>
        /// Downloads url into the file at path. A failed download throws nothing and leaves no
        /// file at path, so callers see it as not downloaded.
        /// </summary>
        public void DownloadToFile(string url, string path)
        {
            try
            {
                HttpWebRequest hwreq = (HttpWebRequest)WebRequest.Create(new Uri(url));
                using (HttpWebResponse hwrep = (HttpWebResponse)hwreq.GetResponse())
                using (Stream input = hwrep.GetResponseStream())
                using (FileStream output = new FileStream(path, FileMode.Create))
                {
                    input.CopyTo(output);
                }
            }
            catch
            {
                try
                {
                    if (File.Exists(path))
                        File.Delete(path);
                }
                catch { }
            }
        }
    }
}
