/*
 * P/Invoke bindings to user32.dll, where FindWindow looks up a top-level window handle that
 * SetForegroundWindow can bring forward.
 */
using System;
using System.Runtime.InteropServices;

namespace AliV2CR
{
    public class SINativeMethods
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName); 
    }
}
