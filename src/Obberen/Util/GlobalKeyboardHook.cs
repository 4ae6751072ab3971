using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Util {
    /// <summary>
    /// Installs a Windows low-level keyboard hook and raises <see cref="KeyDown"/> and <see cref="KeyUp"/> for every key.
    /// <para>A handler that sets <see cref="KeyEventArgs.Handled"/> swallows the key.</para>
    /// </summary>
    public class GlobalKeyboardHook {

        private delegate IntPtr KeyboardHookProc(int code, IntPtr wParam, IntPtr lParam);

        private const int WH_KEYBOARD_LL = 13;
        private const int WM_KEYDOWN = 0x100;
        private const int WM_KEYUP = 0x101;
        private const int WM_SYSKEYDOWN = 0x104;
        private const int WM_SYSKEYUP = 0x105;

        // Kept in a field so the garbage collector doesn't take the delegate that Windows calls.
        private KeyboardHookProc hookProc;
        private IntPtr hookHandle;

        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        public GlobalKeyboardHook() {
            hookProc = hookCallback;
            hookHandle = SetWindowsHookEx(WH_KEYBOARD_LL, hookProc, LoadLibrary("User32"), 0);
        }

        ~GlobalKeyboardHook() {
            UnhookWindowsHookEx(hookHandle);
        }

        private IntPtr hookCallback(int code, IntPtr wParam, IntPtr lParam) {
            if (code >= 0) {
                // The first field of KBDLLHOOKSTRUCT is the virtual-key code.
                KeyEventArgs e = new KeyEventArgs((Keys)Marshal.ReadInt32(lParam));
                int message = wParam.ToInt32();
                if ((message == WM_KEYDOWN || message == WM_SYSKEYDOWN) && KeyDown != null)
                    KeyDown(this, e);
                else if ((message == WM_KEYUP || message == WM_SYSKEYUP) && KeyUp != null)
                    KeyUp(this, e);
                if (e.Handled)
                    return (IntPtr)1;
            }
            return CallNextHookEx(hookHandle, code, wParam, lParam);
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowsHookExW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SetWindowsHookEx(int idHook, KeyboardHookProc callback, IntPtr hInstance, uint threadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hHook);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hHook, int code, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibrary(string fileName);
    }
}
