/*
 * Declares the Windows clipboard and global-memory calls that clipboard data passes through.
 * Clipboard contents are handles to global memory blocks, one per format: the bytes are reached by
 * locking a handle, read or written, and then unlocked. Apart from the two format-name calls, the
 * clipboard calls act on the clipboard only between OpenClipboard and CloseClipboard.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Obberen.Util.Clipboard {
    /// <summary>
    /// The clipboard calls of user32.dll.
    /// </summary>
    internal static class Win32ClipboardAPI {

        [DllImport("user32.dll")]
        public static extern bool OpenClipboard(IntPtr hWndNewOwner);

        [DllImport("user32.dll")]
        public static extern bool CloseClipboard();

        [DllImport("user32.dll")]
        public static extern bool EmptyClipboard();

        /// <summary>
        /// Once this succeeds, the system owns hMem, and the caller must not use or free it
        /// afterwards.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SetClipboardData(uint format, IntPtr hMem);

        [DllImport("user32.dll")]
        public static extern IntPtr GetClipboardData(uint format);

        /// <summary>
        /// Passing 0 starts the enumeration, and each later call passes the format it got last; 0
        /// comes back after the last format or on failure.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern uint EnumClipboardFormats(uint format);

        /// <summary>
        /// Returns the number of characters copied, or 0 for a predefined format, which has no
        /// registered name.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetClipboardFormatNameW", CharSet = CharSet.Unicode)]
        public static extern int GetClipboardFormatName(uint format, [Out] StringBuilder formatName, int maxCount);

        /// <summary>
        /// A name gets the same number each time within one Windows session, but the number can
        /// differ in the next session.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterClipboardFormatW", CharSet = CharSet.Unicode)]
        public static extern uint RegisterClipboardFormat(string formatName);
    }

    /// <summary>
    /// The global memory calls of kernel32.dll that the clipboard's data lives in.
    /// </summary>
    internal static class Win32MemoryAPI {

        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalAlloc(uint flags, UIntPtr bytes);

        [DllImport("kernel32.dll")]
        public static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        public static extern bool GlobalUnlock(IntPtr hMem);

        /// <summary>
        /// The block can be larger than the size that was asked for when it was allocated.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern UIntPtr GlobalSize(IntPtr hMem);
    }
}
