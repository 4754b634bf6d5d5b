// Stand-in for the byte helper of the support service's WMI2 library (MSIWMIACPI2), which can't be
// had here. Only the member the program calls.
namespace MSIWMIACPI2
{
    public static class ByteExtensions
    {
        public static byte SetBit(this byte value, int bit, bool set)
        {
            return set ? (byte)(value | (1 << bit)) : (byte)(value & ~(1 << bit));
        }
    }
}
