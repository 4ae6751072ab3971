using Obberen.Util;
using System;
using System.Text.RegularExpressions;

namespace Obberen {

    #region Embedded Classes

    /// <summary>
    /// Class to represent a hotkey.
    /// </summary>
    [Serializable]
    public class HotKey {
        /// <summary>
        /// The string representation of the user's custom name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A collection of URLs set by the user.
        /// </summary>
        public HotkeyURL[] URLs { get; set; }

        /// <summary>
        /// A string representation of the <see cref="HotkeyURL.Name"/>s;
        /// </summary>
        public string UrlList {
            get {
                string str = "";
                bool f = false;
                foreach (HotkeyURL u in URLs) {
                    if (f)
                        str += Environment.NewLine;
                    str += u.Name;
                    f = true;
                }
                return str;
            }
        }

        /// <summary>
        /// A string representation of the <see cref="HotkeyURL.URL"/>s.
        /// </summary>
        public string RawUrlList {
            get {
                string str = "";
                bool f = false;
                foreach (HotkeyURL u in URLs) {
                    if (f)
                        str += Environment.NewLine;
                    str += u.Name + ": " + u.URL;
                    f = true;
                }
                return str;
            }
        }

        /// <summary>
        /// The assigned <see cref="NiceKey"/>.
        /// </summary>
        public NiceKey Key { get; set; }

        /// <summary>
        /// String representation of <see cref="Key"/>.
        /// </summary>
        public string KeyString {
            get { return "TILDE" + " + " + Key.ReadableKey; }
        }

        /// <summary>
        /// The type of header to use in the graphic presentation of the <see cref="HotKey"/>.
        /// </summary>
        public ExpanderHeader ExpandHeader { get; private set; }

        /// <summary>
        /// Creates a new <see cref="HotKey"/> instance.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="urls"></param>
        public HotKey(NiceKey key, string name, HotkeyURL[] urls) {
            URLs = urls;
            Name = name;
            Key = key;
            ExpandHeader = new ExpanderHeader() { Name = name, KeyString = KeyString, HotkeyInstance = this };
        }

        public void UpdateExpander(bool opened) {
            this.ExpandHeader = new ExpanderHeader() { Name = Name, KeyString = KeyString, HotkeyInstance = this, Opened = opened };
        }

        /// <summary>
        /// Executes the <see cref="HotKey"/> by copying the selected text and then searching in a web browser with the specified <see cref="HotkeyURL"/>s.
        /// </summary>
        /// <param name="test">Indicates whether or not the <see cref="HotKey"/> was run in testing mode.</param>
        public void Execute(bool test = false) {
            try {
                bool copy = Convert.ToBoolean(int.Parse((string)RegistryManager.Read("AutoCopy")));
                string phrase = null;
                if (!test) {
                    if (copy)
                        phrase = Util.Clipboard.ClipboardEx.CopyHighlighted();
                    else
                        phrase = System.Windows.Forms.Clipboard.GetText();
                } else {
                    phrase = "Hotkey Test";
                }

                foreach (var url in URLs) {
                    try {
                        string target = Regex.Replace(url.URL, "%search%", Uri.EscapeDataString(phrase ?? string.Empty), RegexOptions.IgnoreCase);
                        System.Diagnostics.Process.Start(ToWebAddress(target));
                    } catch (Exception ex) {
                        CrashLog.WriteLog(ex);
                    }
                }
            } catch (Exception ex) {
                CrashLog.WriteLog(ex);
            }
        }

        /// <summary>
        /// Converts a search address into an absolute http or https address to be opened in the web browser.
        /// </summary>
        private static string ToWebAddress(string address) {
            Uri uri;
            if (!Uri.TryCreate(address, UriKind.Absolute, out uri) && !Uri.TryCreate("http://" + address, UriKind.Absolute, out uri))
                throw new ArgumentException("Invalid search URL: " + address);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                throw new ArgumentException("Unsupported search URL scheme: " + uri.Scheme);
            return uri.AbsoluteUri;
        }

        private static Random rand = new Random();

        /// <summary>
        /// Represents the entire <see cref="HotKey"/> as a string in the format: NAME|KEYSTRING.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            return Name + "|" + KeyString;
        }

    }

    /// <summary>
    /// An object to convert a <see cref="Keys"/> to a string and vice-versa.
    /// <para>Also provides a simple way to get a <see cref="Keys"/>-based string representation.</para>
    /// </summary>
    public class NiceKey {
        /// <summary>
        /// The key to convert.
        /// </summary>
        public System.Windows.Forms.Keys RawKey { get; set; }

        /// <summary>
        /// The converted key.
        /// </summary>
        public string ReadableKey { get; set; }

        /// <summary>
        /// Creates a new instance of <see cref="NiceKey"/>.
        /// </summary>
        /// <param name="key"></param>
        public NiceKey(System.Windows.Forms.Keys key) {
            RawKey = key;
            ReadableKey = Helpers.RawKeyToString(key);
        }

        /// <summary>
        /// Converts the instance to a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            return ReadableKey;
        }
    }

    /// <summary>
    /// Represents a url in a friendly naming format. Each URL can have a custom name.
    /// </summary>
    [Serializable]
    public class HotkeyURL {

        /// <summary>
        /// The custom name given to the url.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The URL to open.
        /// </summary>
        public string URL { get; set; }

        public HotkeyURL(string name, string url) {
            Name = name;
            URL = url;
        }
    }

    /// <summary>
    /// The header that a <see cref="HotKey"/> is shown under.
    /// </summary>
    public class ExpanderHeader {
        public string Name { get; set; }
        public string KeyString { get; set; }
        public HotKey HotkeyInstance { get; set; }
        public bool Opened { get; set; }
    }
    #endregion
}
