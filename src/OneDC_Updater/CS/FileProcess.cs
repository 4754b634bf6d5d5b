/*
 * Folder, archive and web-address helpers for an update flow, all static and sharing no state. The
 * folder methods wrap System.IO calls and turn any exception into a false return or silence
 * instead of letting it reach the caller. CreateTempFolder builds on DeleteFolder and CreateFolder
 * to hand back an empty folder. Unzip extracts an archive with the Ionic.Zip library. CheckToFile
 * probes a web address with a short HTTP request.
 */
using System;
using System.IO;
using System.Net;

using Ionic.Zip;

namespace OneDC_Updater.CS
{
    public class FileProcess
    {
        /// <summary>
        /// Returns an empty folder at FolderPath by wiping any existing one and then creating it.
        /// If the delete fails, it returns false at once and does not try to create the folder.
        /// </summary>
        public static bool CreateTempFolder(string FolderPath)
        {
            bool b = true;
            if (System.IO.Directory.Exists(FolderPath))
            {
                b = DeleteFolder(FolderPath);
            }

            if (!b)
                return b;

            b = CreateFolder(FolderPath);

            return b;
        }

        /// <summary>
        /// Returns true when the folder already exists, so it can be called more than once. Any
        /// failure, such as a bad path or denied access, comes back as false.
        /// </summary>
        public static bool CreateFolder(string FolderPath)
        {
            try
            {
                if (!System.IO.Directory.Exists(FolderPath))
                {
                    System.IO.Directory.CreateDirectory(FolderPath);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Recursive delete of the folder and everything in it. A missing folder throws inside
        /// Directory.Delete, so it also returns false.
        /// </summary>
        public static bool DeleteFolder(string FolderPath)
        {
            try
            {
                System.IO.Directory.Delete(FolderPath, true);
                return true;
            }
            catch
            {
                return false;
            }
        }



        /// <summary>
        /// Empties the folder except for a top-level file named exceptionFileName. Subfolders go
        /// whole, even if they hold a file with that name. The folder itself is removed only when
        /// no kept file is left, and a missing folder counts as success.
        /// </summary>
        public static bool DeleteFolder(string FolderPath, string exceptionFileName)
        {
            try
            {
                if (System.IO.Directory.Exists(FolderPath))
                {
                    foreach (string d in Directory.GetFiles(FolderPath))
                    {
                        if (System.IO.Path.GetFileName(d) != exceptionFileName)
                        {
                            File.Delete(d);
                        }
                    }
                    foreach (string d in Directory.GetDirectories(FolderPath))
                    {
                        Directory.Delete(d, true);
                    }
                    if (!File.Exists(Path.Combine(FolderPath, exceptionFileName)))
                        System.IO.Directory.Delete(FolderPath);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Attributes are reset to Normal before each delete so read-only files can be removed. If
        /// the excepted file stays, the final Delete on its folder throws. The empty catch swallows
        /// that error, so the folder and its parents stay, and any items not yet reached in that
        /// folder are left too.
        /// </summary>
        public static void DeleteDirectoryRecursive(DirectoryInfo directoryInfo, string exceptionFileName)
        {
            try
            {
                directoryInfo.Attributes = FileAttributes.Normal;
                foreach (FileInfo fileInfo in directoryInfo.GetFiles())
                {
                    if (fileInfo.Name != exceptionFileName) {
                        fileInfo.Attributes = FileAttributes.Normal;
                        fileInfo.Delete();
                    }
                }
                foreach (DirectoryInfo subFolder in directoryInfo.GetDirectories())
                {
                    DeleteDirectoryRecursive(subFolder, exceptionFileName);
                }
                directoryInfo.Delete();
            }
            catch
            {

            }
        }



        /// <summary>
        /// Every entry is written under unpackDirectory, and existing files are overwritten without
        /// asking.
        /// </summary>
        public static void Unzip(string zipToUnpack, string unpackDirectory)
        {
            using (ZipFile zip = Ionic.Zip.ZipFile.Read(zipToUnpack))
            {
                foreach (ZipEntry e in zip)
                {
                    e.Extract(unpackDirectory, ExtractExistingFileAction.OverwriteSilently);
                }
            }
        }


        /// <summary>
        /// True only when a response with status 200 arrives within 3000 ms. Error statuses make
        /// GetResponse throw, which the catch turns into false. A malformed address throws from the
        /// Uri constructor before the try, so that exception reaches the caller.
        /// </summary>
        public static bool CheckToFile(string HttpfilePath)
        {
            HttpWebRequest hwreq = (HttpWebRequest)WebRequest.Create(new Uri(HttpfilePath));
            hwreq.Timeout = 3000;
            HttpWebResponse hwrep = null;

            try
            {
                hwrep = (HttpWebResponse)hwreq.GetResponse();
                if (hwrep.StatusCode == HttpStatusCode.OK)
                    return true;
                else
                    return false;

            }
            catch
            {
                return false;
            }
            finally
            {
                // A response exists only when GetResponse succeeded, so it is closed on every
                // return path after that.
                if (hwrep != null)
                {
                    hwrep.Close();
                    hwrep.Dispose();
                }
            }
        }



    }




}
