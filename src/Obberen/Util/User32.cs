/*
 * Declares the user32.dll calls that post messages, fake key presses, translate keys and list
 * windows. Two helpers build on the private calls. GetCharsFromKeys turns a key into the text it
 * would type under a chosen Shift and AltGr state. GetWindowContainsTitle collects the top-level
 * windows whose title holds some text.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Obberen.Util {
    /// <summary>
    /// Calls into user32.dll.
    /// </summary>
    public static class User32 {

        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        public static extern nint SendMessage(nint hWnd, uint msg, nint wParam, nint lParam);

        [DllImport("user32.dll", EntryPoint = "PostMessageW", CharSet = CharSet.Unicode)]
        public static extern bool PostMessage(nint hWnd, uint msg, nint wParam, nint lParam);

        [DllImport("user32.dll")]
        public static extern void keybd_event(byte vk, byte scan, uint flags, UIntPtr extraInfo);

        /// <summary>
        /// Returns the number of characters written, 0 when the key types nothing, and a negative
        /// number for a dead key such as an accent.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int ToUnicode(uint virtKey, uint scanCode, byte[] keyState, [Out] StringBuilder buffer, int bufferSize, uint flags);

        private delegate bool EnumWindowsProc(nint hWnd, nint lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, nint lParam);

        [DllImport("user32.dll", EntryPoint = "GetWindowTextW", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(nint hWnd, StringBuilder text, int maxCount);

        public static class Functions {

            /// <summary>
            /// Gets the text that the key types, or an empty string where it types nothing.
            /// </summary>
            public static string GetCharsFromKeys(Keys keys, bool shift, bool altGr) {
                // Each entry is indexed by virtual-key code, and a set high bit marks that key as
                // held. Every other key stays released, so Caps Lock counts as off.
                byte[] keyState = new byte[256];
                if (shift)
                    keyState[(int)Keys.ShiftKey] = 0xff;
                if (altGr) {
                    // Windows reads AltGr as Ctrl and Alt held together, so both are marked.
                    keyState[(int)Keys.ControlKey] = 0xff;
                    keyState[(int)Keys.Menu] = 0xff;
                }
                StringBuilder buffer = new StringBuilder(64);
                // Scan code 0 leaves ToUnicode to work from the virtual key alone. For example,
                // Keys.A with shift on a US layout returns 1, and the buffer holds "A".
                int length = ToUnicode((uint)keys, 0, keyState, buffer, buffer.Capacity, 0);
                // Only the first length characters are taken, so anything else in the buffer is
                // left out; a negative dead-key result also gives the empty string.
                return length > 0 ? buffer.ToString(0, length) : string.Empty;
            }

            /// <summary>
            /// Gets the handles of the top-level windows whose title contains the given text.
            /// </summary>
            public static nint[] GetWindowContainsTitle(string title) {
                List<nint> windows = new List<nint>();
                // EnumWindows calls the lambda for each top-level window before it returns, so the
                // list is complete by the time ToArray runs.
                EnumWindows((hWnd, lParam) => {
                    StringBuilder text = new StringBuilder(256);
                    // Titles longer than 255 characters are cut. Contains compares ordinally and
                    // is case-sensitive, and an empty title argument matches every window.
                    GetWindowText(hWnd, text, text.Capacity);
                    if (text.ToString().Contains(title))
                        windows.Add(hWnd);
                    // Returning true keeps the enumeration going through all windows.
                    return true;
                }, 0);
                return windows.ToArray();
            }
        }
    }
}
