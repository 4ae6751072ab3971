/*
 * Keeps one append-mode writer open on the error log so exceptions can be written as they happen,
 * and lets the user save a copy of the log or clear it. Save and Clear each close the writer
 * before touching the file and call Init again afterwards, so later writes still reach the log.
 * The opened flag keeps Init and Close from acting twice.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Obberen {
    /// <summary>
    /// Manages a log file.
    /// </summary>
    public static class CrashLog {

        private static FileStream fs;
        private static StreamWriter sw;
        private static bool opened = false;

        /// <summary>
        /// Initializes the logger.
        /// </summary>
        public static void Init() {
            if (!opened) {
                try {
                    // Append creates the file if it is missing, and FileShare.ReadWrite lets other
                    // code read the log while this stream holds it.
                    fs = new FileStream(Constants.LogLocation, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    // AutoFlush writes each entry to disk at once, so entries are not held in the
                    // buffer until Close.
                    sw = new StreamWriter(fs) { AutoFlush = true };
                    opened = true;
                } catch (Exception ex) {
                    // On failure opened stays false, so a later Init tries again.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Closes the logger.
        /// </summary>
        public static void Close() {
            if (opened) {
                sw.Dispose();
                opened = false;
            }
        }

        /// <summary>
        /// Saves the log file.
        /// </summary>
        /// <param name="outputFile"></param>
        public static void Save(string outputFile) {
            Close();
            try {
                File.Copy(Constants.LogLocation, outputFile, true);
                MessageBox.Show("Log Saved", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } catch(Exception ex) {
                MessageBox.Show("Unable to save log." + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Init();
        }

        /// <summary>
        /// Writes an exception to the log file.
        /// </summary>
        /// <param name="ex"></param>
        public static void WriteLog(Exception ex) {
            // Each entry puts the time, exception type name, message and stack trace on separate
            // lines; the trailing separator plus WriteLine's own newline leaves a blank line
            // between entries.
            if(sw != null)
                sw.WriteLine("Time: {0}{4}Exception: {1}{4}Message: {2}{4}Stack Trace:{4}{3}{4}", 
                    DateTime.Now.ToString(), ex.GetType().Name,  ex.Message, ex.StackTrace, Environment.NewLine);
        }

        /// <summary>
        /// Clears the log file.
        /// </summary>
        internal static void Clear() {
            Close();
            try {
                File.Delete(Constants.LogLocation);
                MessageBox.Show("Log Cleared", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
            } catch(Exception ex) {
                MessageBox.Show("Unable to clear log." + Environment.NewLine + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Init();
        }
    }

}
