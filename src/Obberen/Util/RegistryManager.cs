/*
 * Wraps reads, writes and deletes of values in the current user's registry hive, by default under
 * the application's own key, and builds the start-with-Windows and start-minimized settings on top
 * of them. Each call opens and disposes its own key and uses CreateSubKey, so a missing key is
 * created instead of yielding null.
 */
using System;
using System.Windows.Forms;

namespace Obberen.Util {
    internal class RegistryManager {

        /// <summary>
        /// GetValue yields null when the value is absent, and IsStartupEnabled and
        /// IsStartMinimizedEnabled rely on that.
        /// </summary>
        public static object Read(string subkey, string name) {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subkey))
                return key.GetValue(name);
        }

        public static object Read(string name) {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Constants.RegistrySubKey))
                return key.GetValue(name);
        }

        /// <summary>
        /// The cast needs the stored value to be exactly of type T, and a missing value cast to a
        /// value type throws.
        /// </summary>
        public static T ReadT<T>(string name) {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Constants.RegistrySubKey))
                return (T)key.GetValue(name);
        }
        
        public static void Write(string subkey, string name, object value) {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subkey))
                key.SetValue(name, value);
        }

        public static void Write(string name, object value) {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Constants.RegistrySubKey))
                key.SetValue(name, value);
        }

        /// <summary>
        /// DeleteValue with only a name throws when the value does not exist, so turning off a
        /// setting that was never set fails.
        /// </summary>
        public static void Delete(string subkey, string name) {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(subkey))
                key.DeleteValue(name);
        }

        public static void Delete(string name) {
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Constants.RegistrySubKey))
                key.DeleteValue(name);
        }
    }

    /// <summary>
    /// Startup is marked by an entry named after the application under the Windows Run key.
    /// Start-minimized is marked by a StartMin value under the application's own key, and only its
    /// presence counts, not its content.
    /// </summary>
    internal class StartupManager {

        public static bool IsStartupEnabled() {
            return RegistryManager.Read(Constants.RegistryStartupSubKey, Constants.Name) != null;
        }

        public static bool IsStartMinimizedEnabled() {
            return RegistryManager.Read(Constants.RegistrySubKey, "StartMin") != null;
        }

        /// <summary>
        /// Determines whether or not the application was started on launch by Windows.
        /// </summary>
        /// <returns></returns>
        public static bool IsStartupLaunched() {
            // The first element is the program path, so the loop checks it too; only an exact
            // "/startup" argument counts.
            var args = Environment.GetCommandLineArgs();
            if (args.Length > 0) {
                foreach (var arg in args) {
                    if (arg == "/startup")
                        return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Sets the registry flag for the application to start with Windows.
        /// </summary>
        /// <param name="enabled"></param>
        public static void SetStartup(bool enabled) {
            if (enabled) {
                // The path is quoted so that spaces in it survive, and the /startup flag lets
                // IsStartupLaunched tell a Windows launch from a manual one.
                string val = "\"" + Application.ExecutablePath + "\" /startup";
                RegistryManager.Write(Constants.RegistryStartupSubKey, Constants.Name, val);
            } else
                RegistryManager.Delete(Constants.RegistryStartupSubKey, Constants.Name);
        }

        /// <summary>
        /// Sets the registry flag for the application to start minimized.
        /// </summary>
        /// <param name="enabled"></param>
        public static void SetStartMinimized(bool enabled) {
            if (enabled) {
                RegistryManager.Write("StartMin", "1");
            } else
                RegistryManager.Delete("StartMin");
        }
    }
}
