/*
 * Declares the native DrawThemeTextEx signature and its options record so managed code can pass
 * them by reference. Sequential layout keeps the fields in declaration order, matching the native
 * structures.
 */
using System;
using System.Runtime.InteropServices;

namespace GalbeMex
{
    /// <summary>
    /// Native calls that Forms.Form uses to draw glowing text on glass.
    /// </summary>
    internal static class Win32
    {
        /// <summary>
        /// Bits for DTTOPTS.dwFlags, combined with OR; they say which option fields DrawThemeTextEx
        /// reads (text colour, glow size) and ask for drawing onto a composited surface.
        /// </summary>
        public const int DTT_TEXTCOLOR = 1;
        public const int DTT_GLOWSIZE = 2048;
        public const int DTT_COMPOSITED = 8192;

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left, top, right, bottom;

            /// <summary>
            /// Takes width and height, not right and bottom: (10, 20, 100, 30) gives right 110 and
            /// bottom 50.
            /// </summary>
            public RECT(int argLeft, int argTop, int argWidth, int argHeight)
            {
                left = argLeft;
                top = argTop;
                right = argLeft + argWidth;
                bottom = argTop + argHeight;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct DTTOPTS
        {
            /// <summary>
            /// Must hold the size of the struct in bytes before the call, as the Windows API
            /// requires for this record.
            /// </summary>
            public int dwSize;
            public int dwFlags;
            public int crText;
            public int crBorder;
            public int crShadow;
            public int iTextShadowType;
            public System.Drawing.Point ptShadowOffset;
            public int iBorderSize;
            public int iFontPropId;
            public int iColorPropId;
            public int iStateId;
            public bool fApplyOverlay;
            public int iGlowSize;
            public int pfnDrawTextCallback;
            public IntPtr lParam;
        }

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("UxTheme.dll", CharSet = CharSet.Unicode)]
        public static extern int DrawThemeTextEx(IntPtr hTheme, IntPtr hdc, int iPartId, int iStateId, string text, int iCharCount, int dwFlags, ref RECT pRect, ref DTTOPTS pOptions);
    }
}
