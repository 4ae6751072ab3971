/*
 * Copies whatever is selected in the active application by simulating the copy keystrokes and then
 * reading the clipboard as text. The application's own hotkeys are switched off meanwhile so the
 * synthetic keys don't trigger them.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Threading;

namespace Obberen.Util.Clipboard
{
    public static class ClipboardEx
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        internal static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        internal static extern IntPtr GetActiveWindow();

        public static string CopyHighlighted()
        {
            try
            {
                // The half-second pause and the 100 ms gaps space out the key events before the
                // clipboard is read.
                Thread.Sleep(500);
                HotkeyController.DisableHotkeys = true;
                Utilities.WriteKeyboard(VK.CONTROL, true);
                Thread.Sleep(100);
                Utilities.WriteKeyboard(VK.C, true);
                Thread.Sleep(100);
                // Besides the key presses, character code 3 is also written to the window that
                // GetActiveWindow returns.
                Utilities.WriteKeyboardChar(GetActiveWindow(), 3);
                Thread.Sleep(100);
                Utilities.WriteKeyboard(VK.CONTROL, false);
                Thread.Sleep(100);
                Utilities.WriteKeyboard(VK.C, false);
                Thread.Sleep(100);
                string ret = System.Windows.Forms.Clipboard.GetText();
                HotkeyController.DisableHotkeys = false;
                return ret;
            }
            catch (Exception ex)
            {
                // Hotkeys are re-enabled on the failure path too, and an empty string stands in
                // for the copied text.
                HotkeyController.DisableHotkeys = false;
                CrashLog.WriteLog(ex);
                return string.Empty;
            }
        }
    }
}
