// Stand-in for the printer-extension library's window helper.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Samples.Printing.PrinterExtension.Helpers
{
    public static class WindowHelper
    {
        /// <summary>Brings the window to the front; does nothing where there is no such window.</summary>
        public static void SetForegroundWindow(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero || Environment.OSVersion.Platform != PlatformID.Win32NT) return;
            NativeSetForegroundWindow(hwnd);
        }

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(IntPtr hwnd);
    }
}
