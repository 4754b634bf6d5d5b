using System.Management.Automation;

namespace UPDATEFW.CS
{
    class RunPowerShell
    {
        /// <summary>
        /// 執行 PowerShell 並取得結果
        /// </summary>
        public static string RunPowerShellScript(string Script)
        {
            string ReturnValueTemp = "";
            using (PowerShell Shell = PowerShell.Create())
            {
                // Out-String folds the pipeline output into one string, so the last line read
                // below holds the whole result.
                Shell.AddScript(Script + " | Out-String");

                foreach (string line in Shell.Invoke<string>())
                {
                    ReturnValueTemp = line;
                }

                // Returns an empty string when the script writes nothing; removing CRLF lets
                // callers match text across lines.
                return ReturnValueTemp.Replace("\r\n", "");
            }
        }

        /// <summary> 取得系統 TPM 結果 </summary>
        public static bool GetSystemTPMPresentValue()
        {
            try
            {
                // Spaces are stripped so "TpmPresent : True" matches regardless of padding. Any
                // failure counts as present.
                return RunPowerShellScript("Get-TPM").Replace(" ", "").Contains("TpmPresent:True");
            }
            catch
            {
                return true;
            }
        }

        /// <summary> 取得磁碟 RAID 開啟狀態 </summary>
        public static bool GetRAIDStatus()
        {
            try
            {
                // The bus type text is matched without regard to case. On failure the disk is
                // assumed to be behind RAID.
                return RunPowerShellScript("get-physicaldisk | select bustype").Replace(" ", "").ToUpper().Contains("RAID");
            }
            catch
            {
                return true;
            }

        }
    }
}
