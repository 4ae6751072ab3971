/*
 * Shows a save or open file dialog and returns the chosen paths, or null when the user cancels.
 */
using System;
using System.Windows.Forms;

namespace Obberen.Util {
    internal enum FileTypes { Save, Open }

    internal class FileHelpers {

        /// <summary>
        /// Gets the filename of an open/save dialog thats opened to the user.
        /// </summary>
        /// <returns>Save/OpenDialog based on specified type.</returns>
        internal static string[] GetFilename(FileTypes type, string filter = "All Files (*.*)|*.*", string title = "", bool multi = false, string filename = "", string directory = null) {
            FileDialog dialog = null;
            switch (type) {
                case FileTypes.Save:
                    dialog = new System.Windows.Forms.SaveFileDialog();
                    break;
                case FileTypes.Open:
                    dialog = new System.Windows.Forms.OpenFileDialog();
                    break;
            }
            dialog.Filter = filter;
            dialog.Title = title;
            dialog.FileName = filename;
            dialog.InitialDirectory = directory;
            // Multiselect exists only on OpenFileDialog, hence the cast guarded by the type check.
            if (type == FileTypes.Open)
                ((OpenFileDialog)dialog).Multiselect = multi;
            try {
                if (dialog.ShowDialog() == DialogResult.OK) {
                    switch (type) {
                        case FileTypes.Save:
                            try {
                                // For a save, the chosen path is probed by opening it for writing;
                                // if the file did not exist before, the empty probe file is
                                // deleted again, so choosing a name leaves nothing on disk.
                                bool existed = System.IO.File.Exists(dialog.FileName);
                                using (System.IO.File.Open(dialog.FileName, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write)) { }
                                if (!existed)
                                    System.IO.File.Delete(dialog.FileName);
                            } catch (Exception) {
                                // Any failure of the probe reaches the caller as this one
                                // IOException, before any data is written.
                                throw new System.IO.IOException("Unable to create savable file...");
                            }
                            break;
                        case FileTypes.Open:
                            // With multi set, all selected paths are returned; every other
                            // successful choice ends in a one-element array.
                            if (multi)
                                return ((OpenFileDialog)dialog).FileNames;
                            break;
                    }
                    return new string[] { dialog.FileName };
                }
                return null;
            } finally {
                // The dialog is disposed on every exit, including the null return and the
                // IOException above.
                dialog.Dispose();
            }
        }
    }
}
