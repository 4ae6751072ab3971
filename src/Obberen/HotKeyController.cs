using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Forms;
using Obberen.Util;
using Util;

namespace Obberen {

    internal class HotkeyController {

        private GlobalKeyboardHook hook;
        private List<Keys> downedKeys;
        private object keySync = new object();
        private List<Keys> lastKeys;
        private List<MethodInvoker> instantSearchPointers;

        public static Boolean DisableHotkeys { get; set; }
        public ObservableCollection<HotKey> HotKeys { get; private set; }
        public static HotkeyController Instance { get; private set; }

        public event EventHandler DoubleTilde;

        public HotkeyController(GlobalKeyboardHook hook) {
            this.hook = hook;
            this.hook.KeyDown += hook_KeyDown;
            this.hook.KeyUp += hook_KeyUp;
            HotKeys = new ObservableCollection<HotKey>();
            downedKeys = new List<Keys>();
            lastKeys = new List<Keys>();
            instantSearchPointers = new List<MethodInvoker>();
            Instance = this;
        }

        public void Add(HotKey hotKey) {
            HotKeys.Add(hotKey);
        }

        /// <summary>
        /// Saves the <see cref="HotKeys"/> based on the specified filename.
        /// </summary>
        /// <param name="filename"></param>
        public void Save(string filename) {
            using (FileStream fs = File.Create(filename))
            using (BinaryWriter sw = new BinaryWriter(fs)) {
                foreach (var hotkey in HotKeys) {
                    sw.Write((int)hotkey.Key.RawKey);
                    sw.Write(hotkey.Name);
                    sw.Write(hotkey.URLs.Length);
                    foreach (var url in hotkey.URLs) {
                        sw.Write(url.Name);
                        sw.Write(url.URL);
                    }
                }
            }
        }

        public void Load(string filename) {

            HotKeys.Clear();

            using (FileStream fs = File.Open(filename, FileMode.Open))
            using (BinaryReader sr = new BinaryReader(fs)) {

                while(fs.Position < fs.Length){
                    // Get raw key.
                    NiceKey key = new NiceKey((Keys)sr.ReadInt32());
                    string name = sr.ReadString();
                    int urlCount = sr.ReadInt32();
                    List<HotkeyURL> urls = new List<HotkeyURL>();
                    do {
                        urls.Add(new HotkeyURL(sr.ReadString(), sr.ReadString()));
                    } while (--urlCount > 0);
                    HotKey hk = new HotKey(key, name, urls.ToArray());
                    HotKeys.Add(hk);
                }
            }
        }

        /// <summary>
        /// Allows a profile to be converted into a string to be shared.
        /// </summary>
        /// <param name="savedFilename"></param>
        /// <returns></returns>
        public string Export(string savedFilename) {
            // Copies our current hotkeys and saves them to a given temp file.
            string path = Path.GetTempFileName();
            try {
                this.Save(path);
                // Packages them into a base64 encoded string.
                string data = StringCompressor.CompressString(Path.GetFileNameWithoutExtension(savedFilename) + '\n' + Convert.ToBase64String(File.ReadAllBytes(path)));
                return "---SSP---" + '\n' + data + '\n' + "---SSP---";
            } finally {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Decodes a profile string and returns its name and encoded data.
        /// </summary>
        /// <param name="importCode"></param>
        /// <returns></returns>
        public string[] Decode(string importCode) {
            try {
                if (!importCode.StartsWith("---SSP---") || !importCode.EndsWith("---SSP---")) {
                    throw new Exception("Invalid profile casing...");
                }

                // Remove the prefix and postfix and the newlines.
                importCode = importCode.Replace("---SSP---", string.Empty);
                importCode = importCode.Remove(0, 1);
                importCode = importCode.Remove(importCode.Length - 1, 1);

                // Split the filename and code out.
                return StringCompressor.DecompressString(importCode).Split('\n');
            } catch (Exception ex) {
                CrashLog.WriteLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Imports a <see cref="HotKey"/> profile and sets it for use.
        /// </summary>
        /// <param name="profile"></param>
        public void Import(string profile, string filename) {

            // Writes the profile to the given file.
            byte[] bytesToAdd = Convert.FromBase64String(profile);
            File.WriteAllBytes(filename, bytesToAdd);

            // Load it.
            this.Load(filename);
        }

        public void Remove(HotKey hotKey) {
            HotKeys.Remove(hotKey);
        }

        #region Temp Key Management

        /// <summary>
        /// Releases a keypress.
        /// </summary>
        private void hook_KeyUp(object sender, KeyEventArgs e) {
            lock (keySync) {
                try {
                    if (lastKeys.Count == 2)
                        lastKeys.RemoveAt(0);
                    lastKeys.Add(e.KeyData);
                    if (downedKeys.Contains(e.KeyData)) {
                        downedKeys.Remove(e.KeyData);
                    }
                } finally {
                    // We check for search instant here to make sure it gets done.
                    if (!DisableHotkeys && downedKeys.Count == 0 && instantSearchPointers.Count > 0) {
                        foreach (var hk in instantSearchPointers) {
                            hk.Invoke();
                        }
                        instantSearchPointers.Clear();
                    }
                    checkDoubleTilde();
                }
            }
        }

        /// <summary>
        /// Registers a keypress.
        /// </summary>
        private void hook_KeyDown(object sender, KeyEventArgs e) {
            lock (keySync) {
                if (!downedKeys.Contains(e.KeyData)) {
                    // Add current key to downed keys.
                    downedKeys.Add(e.KeyData);

                    // Check for key disable hotkey.
                    checkHotkeyDisableCombo();

                    if (DisableHotkeys)
                        return;

                    // Loops through each hotkey, and executes or blocks if necessary.
                    foreach (var item in HotKeys) {
                        if (downedKeys.Count == 2) {
                            // If the first key is the tilde, and the second is not the tilde but another key, we block and execute.
                            if ((downedKeys[0] == Keys.Oem3 || downedKeys[0] == Keys.Oemtilde) && downedKeys[1] == item.Key.RawKey) {
                                e.Handled = true;
                                instantSearchPointers.Add(new MethodInvoker(() => { item.Execute(); }));
                                return;
                            }

                        // Otherwise, if its either tilde down, we block it.
                        } else if (downedKeys[0] == Keys.Oem3 || downedKeys[0] == Keys.Oemtilde)
                            e.Handled = true;
                    }

                // Tilde held down, block it. (windows tilde, dota tilde)
                } else if (e.KeyData == Keys.Oem3 || e.KeyData == Keys.Oemtilde) {
                    e.Handled = true;
                }
            }
        }

        #endregion

        #region Disable Hotkey Management

        /// <summary>
        /// Determines whether the user has enabled or disabled hotkeys via their key combination.
        /// </summary>
        private void checkHotkeyDisableCombo() {
            // Check for switching disable hotkeys.
            if (downedKeys.Count == 2) {
                if ((downedKeys[0] == Keys.Oem3 || downedKeys[0] == Keys.Oemtilde) && downedKeys[1] == Keys.Escape
                        || (downedKeys[0] == Keys.Escape && (downedKeys[1] == Keys.Oem3 || downedKeys[1] == Keys.Oemtilde))) {
                    DisableHotkeys = !DisableHotkeys;
                    TelnoVel.App.TrayIcon.ShowBalloonTip(1000, DisableHotkeys ? "Hotkeys Disabled" : "Hotkeys Enabled", (DisableHotkeys ? "Hotkeys have been disabled. Press TILDE + ESC to re-enable hotkeys." : "Hotkeys have been enabled."), ToolTipIcon.Info);
                    TelnoVel.App.OnHotKeyStateChanged();
                }
            }
        }

        #endregion

        private void checkDoubleTilde() {
            if (lastKeys.Count == 2 && lastKeys[0] == Keys.Oemtilde && lastKeys[1] == Keys.Oemtilde) {
                if (DoubleTilde != null && !DisableHotkeys)
                    DoubleTilde(this, EventArgs.Empty);
                lastKeys.Clear();
            }
        }

        internal void Clear() {
            this.HotKeys.Clear();
        }
    }

}
