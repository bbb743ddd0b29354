using System;
using System.Runtime.InteropServices;

namespace BellaRio.Edf
{
    /// <summary>
    /// The kernel32 calls nrDllAdapter makes to load the EDF library by its bitness and to free it.
    /// </summary>
    internal static class NativeMethods
    {
        public static bool Is64()
        {
            return IntPtr.Size == 8;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr hModule);
    }
}
