/*
 * Reads the screen's logical DPI through Win32 device-context calls and turns it into a scale
 * factor relative to 96 DPI, giving 1 on other operating systems.
 */
using System;
using System.Runtime.InteropServices;

namespace Zentevik.GALNENIA.SpeechExec.Internal
{
    public static class DpiHelper
    {
        /// <summary>
        /// GetDeviceCaps indexes for logical pixels per inch across and down the screen.
        /// </summary>
        private const int LOGPIXELSX = 88;
        private const int LOGPIXELSY = 90;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// The screen's DPI over 96, vertical or horizontal; 1 where the OS is not Windows.
        /// </summary>
        public static double GetScaleFactor(bool vertical)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return 1;

            // A null window handle gets the whole screen's device context, which the finally block
            // releases even when GetDeviceCaps throws.
            var screen = GetDC(IntPtr.Zero);
            try
            {
                // Example: 144 DPI gives 144 / 96.0 = 1.5.
                return GetDeviceCaps(screen, vertical ? LOGPIXELSY : LOGPIXELSX) / 96.0;
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, screen);
            }
        }
    }
}
