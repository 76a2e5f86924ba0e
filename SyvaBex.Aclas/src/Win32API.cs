/*
 * Declares user32 window functions for calling from managed code: finding a top-level window by
 * class or title, bringing it to the front, activating it, showing it with a command and sending
 * it a message.
 */
using System;
using System.Runtime.InteropServices;


namespace SyvaBex.Aclas
{
    public static class Win32API
    {
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr wnd);

        [DllImport("user32.dll")]
        public static extern int SetActiveWindow(IntPtr wnd);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr wnd, int nShow);

        [DllImport("user32.dll")]
        public static extern int SendMessage(IntPtr wnd, uint msg, uint wparam, IntPtr lparam);
    }
}
