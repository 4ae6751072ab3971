/*
 * Startup first takes a single-instance lock; if that fails, it signals the running copy's windows
 * and exits before any setup runs. Otherwise it opens the crash log, fills in missing registry
 * defaults, creates the folders, copies the default profile and only then hands off to WPF. Both
 * unhandled-exception hooks end in one handler that logs, alerts and ends the process. OnExit
 * closes the crash log that startup opened.
 */
using Obberen;
using Obberen.Util;
using System;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace TelnoVel
{
    /// <summary>
    /// Code behing for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private const uint WM_SHOWME = Constants.SSM_NORMALIZE;

        public static event EventHandler HotKeyStateChanged;

        public static NotifyIcon TrayIcon { get; set; }

        /// <summary>
        /// Raised with null sender and arguments, so handlers must not rely on either; the null
        /// check skips the call when nothing has subscribed.
        /// </summary>
        internal static void OnHotKeyStateChanged()
        {
            if (HotKeyStateChanged != null)
                HotKeyStateChanged(null, null);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // Every window whose title contains the name gets WM_SHOWME, then the process beeps
            // and exits with -1.
            if (!InstanceControl.Lock())
            {
                nint[] windows = User32.Functions.GetWindowContainsTitle("Obberen");
                for (int i = 0; i < windows.Length; i++)
                {
                    User32.SendMessage(windows[i], WM_SHOWME, 0, 0);
                }
                SystemSounds.Beep.Play();
                Environment.Exit(-1);
            }
            //Setup Error Handler - and set up current domain catch just in case
            Obberen.CrashLog.Init();
            System.AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            //Setup required files/locations if needed.
            try { if (RegistryManager.Read("LastSaved") == null || RegistryManager.Read("AutoCopy") == null) { throw new Exception(); } }
            catch (Exception)
            {
                StartupManager.SetStartup(true);
                RegistryManager.Write("AutoCopy", "1");
                RegistryManager.Write("LastSaved", Constants.DefaultProfileLocation);
            }
            //All locations a created elsewhere - this is reached when the 
            //user moves their profile to a new directory without SS running.
            if (!Directory.Exists(Constants.ConfigLocation))
                Directory.CreateDirectory(Constants.ConfigLocation);
            if (!Directory.Exists(Constants.ProfileLocation))
                Directory.CreateDirectory(Constants.ProfileLocation);
            //Copy the default profile if necessary.
            if (!File.Exists(Constants.DefaultProfileLocation))
                File.Copy(System.Windows.Forms.Application.StartupPath + @"\Default.sshk", Constants.DefaultProfileLocation);
            //Normal startup.
            base.OnStartup(e);
        }

        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            handleUnhandledException((Exception)e.ExceptionObject);
        }
        protected override void OnExit(ExitEventArgs e)
        {
            Obberen.CrashLog.Close();
            base.OnExit(e);
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            handleUnhandledException(e.Exception);
            // Marking the exception handled stops WPF's own crash path, though the handler exits
            // anyway.
            e.Handled = true;
        }
        private void handleUnhandledException(Exception ex)
        {
            CrashLog.WriteLog(ex);
            System.Windows.MessageBox.Show("UNHANDLED EXCEPTION CAUGHT!\n" +
                String.Format("MESSAGE: {0}\n", ex.Message) +
                "Please contact support with the error log located in:\n" + Constants.LogLocation,
                "UNHANDLED EXCEPTION",
                MessageBoxButton.OK, MessageBoxImage.Hand
            );
            System.Diagnostics.Process.Start(Constants.ConfigLocation);
            // Exit code 1 tells a crash apart from the duplicate-instance exit of -1.
            Environment.Exit(1);
        }
    }
}
