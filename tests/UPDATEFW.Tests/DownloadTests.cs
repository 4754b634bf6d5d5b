/*
 * Runs the download-and-unpack steps against a local HTTP server that answers exactly one request.
 * The tests cover a good zip that ends up unpacked, a corrupt archive that must throw, and a 404
 * that must leave no file behind. Each test works in its own temporary folder and deletes it at
 * the end.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Ionic.Zip;
using OneDC_Updater.CS;
using Xunit;

namespace UPDATEFW.Tests
{
    // The dialogs' download path: HttpDownloadFile, then FileProcess.CreateTempFolder and Unzip.
    public class DownloadTests
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; the listener reads that port and stops, so
        /// HttpListener can bind it next.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // Serves one request on 127.0.0.1: the given bytes, or 404 when there are none.
        static string ServeOnce(byte[] body, out Task served)
        {
            // HttpListener needs a prefix that ends with "/"; the path the test adds after it is
            // accepted under that prefix.
            string prefix = "http://127.0.0.1:" + FreePort() + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            // GetContext blocks until the first request arrives, so the background task answers it
            // and then closes both the response and the listener. The returned task lets the test
            // wait until that is done.
            served = Task.Run(() =>
            {
                HttpListenerContext context = listener.GetContext();
                if (body == null)
                {
                    // A 404 is sent with no body, which gives the failed-download case.
                    context.Response.StatusCode = 404;
                }
                else
                {
                    // Setting the length first makes the response carry a Content-Length instead
                    // of chunked encoding.
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                context.Response.Close();
                listener.Close();
            });
            return prefix;
        }

        static string NewTempFolder()
        {
            return Path.Combine(Path.GetTempPath(), "UPDATEFW.Tests." + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public async Task DownloadedZipIsUnzippedIntoTheTempFolder()
        {
            byte[] zipBytes;
            // The archive is built in memory with one entry, Hotfix.exe, holding the ASCII text
            // "hotfix".
            using (var zip = new ZipFile())
            using (var stream = new MemoryStream())
            {
                zip.AddEntry("Hotfix.exe", Encoding.ASCII.GetBytes("hotfix"));
                zip.Save(stream);
                zipBytes = stream.ToArray();
            }
            string folder = NewTempFolder();
            try
            {
                Assert.True(FileProcess.CreateTempFolder(folder));
                Task served;
                string url = ServeOnce(zipBytes, out served);

                new HttpDownloadFile().DownloadToFile(url + "Hotfix.zip", Path.Combine(folder, "Hotfix.zip"));
                // DownloadToFile is synchronous, so the file is complete here; awaiting the server
                // only makes sure the listener has closed.
                await served;
                FileProcess.Unzip(Path.Combine(folder, "Hotfix.zip"), folder);

                // Reading the unpacked entry's text shows that Unzip extracted into the folder
                // itself, next to the archive.
                Assert.Equal("hotfix", File.ReadAllText(Path.Combine(folder, "Hotfix.exe")));
            }
            finally
            {
                FileProcess.DeleteFolder(folder);
            }
        }

        [Fact]
        public void CorruptArchiveIsNotPassedOverSilently()
        {
            string folder = NewTempFolder();
            try
            {
                Assert.True(FileProcess.CreateTempFolder(folder));
                // The archive file contains plain text, so the file exists but it cannot be read
                // as a zip.
                File.WriteAllText(Path.Combine(folder, "Hotfix.zip"), "not a zip archive");

                // The dialogs' catch turns this into their error code 0x0000a5.
                Assert.ThrowsAny<Exception>(() => FileProcess.Unzip(Path.Combine(folder, "Hotfix.zip"), folder));
            }
            finally
            {
                FileProcess.DeleteFolder(folder);
            }
        }

        [Fact]
        public async Task FailedDownloadLeavesNoFile()
        {
            string folder = NewTempFolder();
            try
            {
                Assert.True(FileProcess.CreateTempFolder(folder));
                Task served;
                string url = ServeOnce(null, out served);

                new HttpDownloadFile().DownloadToFile(url + "Missing.zip", Path.Combine(folder, "Missing.zip"));
                await served;

                // After a 404 the target path must not exist at all, not even as an empty or
                // partial file.
                Assert.False(File.Exists(Path.Combine(folder, "Missing.zip")));
            }
            finally
            {
                FileProcess.DeleteFolder(folder);
            }
        }
    }
}
