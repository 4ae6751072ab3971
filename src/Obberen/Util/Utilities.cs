using System;

namespace Obberen.Util {
    /// <summary>
    /// Windows virtual-key codes.
    /// </summary>
    public enum VK : byte {
        CONTROL = 0x11,
        C = 0x43
    }

    /// <summary>
    /// Writes keyboard input as if the user typed it.
    /// </summary>
    public static class Utilities {

        private const uint KEYEVENTF_KEYUP = 0x2;
        private const uint WM_CHAR = 0x102;

        public static void WriteKeyboard(VK key, bool down) {
            User32.keybd_event((byte)key, 0, down ? 0 : KEYEVENTF_KEYUP, UIntPtr.Zero);
        }

        public static void WriteKeyboardChar(IntPtr hWnd, int ch) {
            User32.PostMessage(hWnd, WM_CHAR, ch, 0);
        }
    }
}
