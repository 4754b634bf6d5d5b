// Stand-in for the support service's named-pipe client (NamedPipeClientLib), which can't be had
// here. It has only the members the program calls: the connection always succeeds, and WMI2 keeps
// each index's EC data bytes in memory instead of reading and writing the notebook's EC.
using System;
using System.Collections.Generic;

namespace NamedPipeClientLib
{
    public static class NativeNamedPipeClient
    {
        public static bool ConnectNamedPipeServer(IntPtr hwnd)
        {
            return true;
        }

        public static class WMI2
        {
            /// <summary>Length of the buffer handed back for an index that was never set.</summary>
            private const int DataLength = 32;
            private static readonly Dictionary<int, byte[]> data = new Dictionary<int, byte[]>();

            public static byte[] Get_Data(int index, out bool result)
            {
                byte[] bytes;
                if (!data.TryGetValue(index, out bytes))
                {
                    bytes = new byte[DataLength];
                }
                result = true;
                return (byte[])bytes.Clone();
            }

            public static void Set_Data(int index, byte[] bytes)
            {
                data[index] = (byte[])bytes.Clone();
            }
        }
    }
}
