/*
 * Keeps a most-recent-first list of profile file paths in memory and mirrors it to a plain text
 * file with one path per line. Load fills the list from that file, and Push moves a path to the
 * front and rewrites the file through Save. fileSync keeps the file reads and writes from
 * overlapping.
 */
using TelnoVel;
using System;
using System.Collections.ObjectModel;
using System.IO;

namespace Obberen.Util {
    internal class FileHistory {

        static ObservableCollection<Profile> history = new ObservableCollection<Profile>();
        static object fileSync = new object();
        public static ObservableCollection<Profile> History { get { return history; } }

        public static void Load() {

            // On first run the history file is created; it holds the default profile path when
            // that profile exists and is empty otherwise.
            if (!File.Exists(Constants.FileHistoryLocation)) {
                if (!File.Exists(Constants.DefaultProfileLocation))
                    File.Create(Constants.FileHistoryLocation).Close();
                else
                    File.WriteAllText(Constants.FileHistoryLocation, Constants.DefaultProfileLocation + Environment.NewLine);
            }

            bool notExist = false;

            lock(fileSync)
                try {
                using (StreamReader sr = new StreamReader(Constants.FileHistoryLocation)) {
                    while(!sr.EndOfStream) {
                        string file = sr.ReadLine();
                        // Paths whose file no longer exists are left out of History and only
                        // flagged here; the file on disk keeps them until the next Save rewrites
                        // it.
                        if (File.Exists(file)) {
                             History.Add(new Profile(file));
                        } else
                            notExist = true;
                    }
                }
            } catch (Exception ex) {
                // Read errors are logged and rethrown as InvalidOperationException; entries added
                // before the failure stay in History.
                CrashLog.WriteLog(ex);
                throw new InvalidOperationException("Unable to read profile history.");
            }

            // Thrown after the loop, so every existing profile is loaded before the caller learns
            // about the missing ones.
            if (notExist)
                throw new FileNotFoundException("Some history profiles are not found and have been removed from history.");

        }

        public static void Save() {
            // Write failures are swallowed, so the in-memory history stays as it is even when the
            // file is not updated.
            try {
                lock (fileSync)
                    using (StreamWriter sw = new StreamWriter(Constants.FileHistoryLocation)) {
                        foreach (var profile in History) {
                            sw.WriteLine(profile.Path);
                        }
                    }
            } catch { }
        }

        public static void Push(string filename) {

            // Only the first exact, case-sensitive match is removed before the path is reinserted
            // at the front; for [A, B, C], Push(B) gives [B, A, C].
            for (int i = 0; i < History.Count; i++) {
                if (History[i].Path == filename) {
                    History.RemoveAt(i);
                    break;
                }
            }

            History.Insert(0, new Profile(filename));
            Save();
        }

    }
}
