/*
 * Reads a four-byte firmware environment variable through the Windows
 * GetFirmwareEnvironmentVariableExW call and reduces it to one integer. GetDataFromUEFI copies a
 * zeroed struct into unmanaged memory, lets the firmware call overwrite it, then reads the first
 * byte back. It returns 1 when that byte is 1, 0 for any other byte, the negated Win32 error code
 * when the call fails, and -1 when an exception is thrown.
 */
using System;
using System.Runtime.InteropServices;

namespace UPDATEFW.CS
{
    public static class UEFI
    {
        /// <summary>
        /// Pack = 1 with four one-byte fields gives exactly four bytes, the size passed as the
        /// buffer length.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct VARIABLE_INTERFACE
        {
            [MarshalAs(UnmanagedType.U1)]
            public byte VariableEn;
            [MarshalAs(UnmanagedType.U1)]
            public byte Reserved1;
            [MarshalAs(UnmanagedType.U1)]
            public byte Reserved2;
            [MarshalAs(UnmanagedType.U1)]
            public byte Reserved3;
        }
        private const string Name = "MsiDCVarData";
        private const string EFI_VARIABLE = "{DD96BAAF-145E-4F56-B1CF-193256298E99}";
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        private static extern UInt32 GetFirmwareEnvironmentVariableExW([MarshalAs(UnmanagedType.LPWStr)] string lpName,
            [MarshalAs(UnmanagedType.LPWStr)] string lpGuid,
            IntPtr pBuffer,
            int nSize,
            IntPtr intPtr);

        private static int GetDataFromUEFI()
        {
            int result = -1;
            try
            {
                VARIABLE_INTERFACE Value = new VARIABLE_INTERFACE
                {
                    VariableEn = 0,
                    Reserved1 = 0,
                    Reserved2 = 0,
                    Reserved3 = 0
                };

                IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(Value));
                Marshal.StructureToPtr(Value, ptr, false);

                // A zero return means failure, with the reason left in the last Win32 error
                // because SetLastError is true.
                if (GetFirmwareEnvironmentVariableExW(Name, EFI_VARIABLE.ToUpper(), ptr, Marshal.SizeOf(typeof(VARIABLE_INTERFACE)), IntPtr.Zero) != 0)
                {
                    var variable = Marshal.PtrToStructure<VARIABLE_INTERFACE>(ptr);
                    result = (variable.VariableEn == 1) ? 1 : 0;
                }
                else
                {
                    int errorCode = Marshal.GetLastWin32Error();
                    // Negating keeps failures apart from the 1 and 0 results, so error 5 becomes
                    // -5.
                    result = errorCode * (-1);
                    Console.WriteLine("Error code: {0}", errorCode.ToString());
                }

                Marshal.FreeHGlobal(ptr);
            }
            catch (Exception ex)
            {
                Console.WriteLine("GetDataFromUEFI error {0}", ex.Message);
            }

            return result;
        }

    }

}
