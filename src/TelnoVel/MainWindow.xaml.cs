/*
 * Main window of the hotkey search program. It builds a HotkeyController over a global keyboard
 * hook, loads the profile whose path the registry's "LastSaved" value holds, and binds its lists
 * to the controller's hotkeys and to FileHistory. Adding or removing a hotkey saves straight back
 * to that profile. useProfile is the only step that changes the current path and the recent list.
 * Profiles can be created, opened, saved under another name, or exported to and imported from the
 * clipboard as text. The window is brought forward by a double tilde, a tray-icon double-click or
 * a message from a second copy of the program.
 */
using Obberen;
using Obberen.Core;
using Obberen.Util;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using Util;

namespace TelnoVel {
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {

        private HotkeyController controller;
        /// <summary>
        /// The key picked in txtKey. It is null until a key is pressed and is reset after each Add,
        /// and Add refuses to run while it is null.
        /// </summary>
        private NiceKey newKey;

        public MainWindow() {
            InitializeComponent();
            this.Title = Constants.Name;

            // The hook is installed in the GlobalKeyboardHook constructor, so hotkeys work from
            // this point on.
            controller = new HotkeyController(new GlobalKeyboardHook());
            // showWindow is queued on the window's dispatcher rather than run inside the event, so
            // it runs on the UI thread after the controller's handler returns.
            controller.DoubleTilde += (s, e) => Dispatcher.BeginInvoke(new Action(showWindow));
            // Loads the profile before the list is bound. If loading fails, the error is logged
            // and shown, and construction goes on.
            loadProfile(currentProfile);
            lstHotkeys.ItemsSource = controller.HotKeys;
            lstRecent.ItemsSource = FileHistory.History;

            // The tray icon is disposed when the window closes so that it leaves the tray.
            App.TrayIcon = new System.Windows.Forms.NotifyIcon { Text = Constants.Name, Icon = SystemIcons.Application, Visible = true };
            App.TrayIcon.DoubleClick += (s, e) => showWindow();
            this.Closed += (s, e) => App.TrayIcon.Dispose();
            App.HotKeyStateChanged += (s, e) => Dispatcher.BeginInvoke(new Action(showHotkeyState));
            // Shows the state once at start, because the event fires only on a change.
            showHotkeyState();

            // Each combo item's Tag holds the SearchType that Search_Click reads back.
            foreach (SearchType type in Enum.GetValues(typeof(SearchType)))
                cmbSearchType.Items.Add(new ComboBoxItem { Content = KeyConvert.SpaceInstantSearchType(type.ToString()), Tag = type });
            // Selects the first item, so Search_Click has a SelectedItem to cast.
            cmbSearchType.SelectedIndex = 0;

            chkStartup.IsChecked = StartupManager.IsStartupEnabled();
            chkStartMinimized.IsChecked = StartupManager.IsStartMinimizedEnabled();
            // A missing value reads as null and leaves the box unchecked.
            chkAutoCopy.IsChecked = (string)RegistryManager.Read("AutoCopy") == "1";
            // These Tags hold the addresses that Link_Click starts.
            btnTwitter.Tag = Constants.SocialMedia.Twitter;
            btnYouTube.Tag = Constants.SocialMedia.YouTube;
            btnFacebook.Tag = Constants.SocialMedia.Facebook;

            // The window starts minimized only when Windows launched it at startup with that
            // option on.
            if (StartupManager.IsStartupLaunched() && StartupManager.IsStartMinimizedEnabled())
                this.WindowState = WindowState.Minimized;

            this.Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// Read from the registry on every use, so saveProfile and Export follow a new path as soon
        /// as useProfile writes it.
        /// </summary>
        private static string currentProfile {
            get { return (string)RegistryManager.Read("LastSaved"); }
        }

        void MainWindow_Loaded(object sender, RoutedEventArgs e) {
            Updater.Check();
            // The Updater writes these only once it has downloaded them.
            if (RegistryManager.Read("Categories") != null)
                cmbCategory.ItemsSource = HotkeyCategories.BuildCategories();
            if (RegistryManager.Read("Help") != null)
                lstTutorials.ItemsSource = Tutorial.BuildTutorials();
            // FileHistoryTests shows that Load throws for a missing file only after keeping the
            // profiles that still exist, so the list is filled even when this message appears.
            try {
                FileHistory.Load();
            } catch (FileNotFoundException ex) {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The window has an HWND only from this point on, so the message hook cannot be added in
        /// the constructor.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e) {
            base.OnSourceInitialized(e);
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WndProc);
        }

        /// <summary>
        /// Returns zero for every message; all messages other than SSM_NORMALIZE stay unhandled and
        /// go on to WPF.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            // A second copy of the program asks this one to show itself.
            if (msg == Constants.SSM_NORMALIZE) {
                showWindow();
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Show makes a hidden window visible, Normal restores a minimized one, and Activate brings
        /// the window to the front.
        /// </summary>
        private void showWindow() {
            Show();
            this.WindowState = WindowState.Normal;
            Activate();
        }

        private void showHotkeyState() {
            lblHotkeyState.Text = HotkeyController.DisableHotkeys
                ? "Hotkeys are off. Press TILDE + ESC to turn them on."
                : "Hotkeys are on. Press TILDE + ESC to turn them off.";
        }

        private void saveProfile() {
            controller.Save(currentProfile);
        }

        /// <summary>
        /// Makes the file the profile in use and puts it first in the recent profiles.
        /// </summary>
        private void useProfile(string filename) {
            RegistryManager.Write("LastSaved", filename);
            FileHistory.Push(filename);
        }

        #region Hotkeys

        /// <summary>
        /// Handled stops the key from being typed into the box. With Alt held, WPF reports
        /// Key.System and puts the real key in SystemKey, so Alt+G records G.
        /// </summary>
        private void txtKey_PreviewKeyDown(object sender, KeyEventArgs e) {
            e.Handled = true;
            Key key = e.Key == Key.System ? e.SystemKey : e.Key;
            newKey = new NiceKey((System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(key));
            txtKey.Text = newKey.ReadableKey;
        }

        private void Add_Click(object sender, RoutedEventArgs e) {
            // Makes one HotkeyURL for each search selected in the list.
            HotkeyURL[] urls = lstSearches.SelectedItems.Cast<HotkeyCategory>().Select(s => new HotkeyURL(s.Name, s.URL)).ToArray();
            // The name is trimmed, so a name of spaces counts as empty.
            if (txtName.Text.Trim().Length == 0 || newKey == null || urls.Length == 0) {
                MessageBox.Show("Give the hotkey a name, a key and at least one search.");
                return;
            }
            HotKey hk = new HotKey(newKey, txtName.Text.Trim(), urls);
            controller.Add(hk);
            saveProfile();
            HotkeyMessageBox.Show(hk);
            txtName.Clear();
            txtKey.Clear();
            newKey = null;
        }

        /// <summary>
        /// The DataContext is the HotKey of the row holding the button. SearchTests shows that
        /// Execute(true) opens its address with "Hotkey Test" as the search text.
        /// </summary>
        private void Test_Click(object sender, RoutedEventArgs e) {
            ((HotKey)((FrameworkElement)sender).DataContext).Execute(true);
        }

        private void Remove_Click(object sender, RoutedEventArgs e) {
            controller.Remove((HotKey)((FrameworkElement)sender).DataContext);
            saveProfile();
        }

        #endregion

        #region Profiles

        /// <summary>
        /// Returns the first chosen file, or null when the dialog is cancelled or an IOException
        /// has been shown.
        /// </summary>
        private static string askForFile(FileTypes type, string filter, string title, string filename = "", string directory = null) {
            try {
                string[] files = FileHelpers.GetFilename(type, filter, title, filename: filename, directory: directory);
                return files == null ? null : files[0];
            } catch (IOException ex) {
                MessageBox.Show(ex.Message);
                return null;
            }
        }

        private static string askForProfile(FileTypes type, string title) {
            return askForFile(type, Constants.ExtensionFilter, title, directory: Constants.ProfileLocation);
        }

        /// <summary>
        /// Catches every exception and returns false, so openProfile does not make a file current
        /// unless it loaded.
        /// </summary>
        private bool loadProfile(string filename) {
            try {
                controller.Load(filename);
                return true;
            } catch (Exception ex) {
                CrashLog.WriteLog(ex);
                MessageBox.Show("Unable to open the profile." + Environment.NewLine + ex.Message);
                return false;
            }
        }

        private void openProfile(string filename) {
            if (loadProfile(filename))
                useProfile(filename);
        }

        private void New_Click(object sender, RoutedEventArgs e) {
            string file = askForProfile(FileTypes.Save, "New Profile");
            if (file == null)
                return;
            // The controller is cleared before saving, so the new file is written as an empty
            // profile.
            controller.Clear();
            controller.Save(file);
            useProfile(file);
        }

        private void Open_Click(object sender, RoutedEventArgs e) {
            string file = askForProfile(FileTypes.Open, "Open Profile");
            if (file != null)
                openProfile(file);
        }

        private void SaveAs_Click(object sender, RoutedEventArgs e) {
            string file = askForProfile(FileTypes.Save, "Save Profile As");
            if (file == null)
                return;
            controller.Save(file);
            useProfile(file);
        }

        private void lstRecent_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            // This is null when the double-click hits no item, and then nothing is opened.
            Profile profile = lstRecent.SelectedItem as Profile;
            if (profile != null)
                openProfile(profile.Path);
        }

        private void Export_Click(object sender, RoutedEventArgs e) {
            // ProfileTests shows that the exported text carries the profile's file name without
            // its folder or extension.
            Clipboard.SetText(controller.Export(currentProfile));
            MessageBox.Show("The profile has been copied to the clipboard.");
        }

        private void Import_Click(object sender, RoutedEventArgs e) {
            // Decode returns null for text that is not an exported profile. Otherwise element 0
            // holds the name and element 1 the profile text.
            string[] profile = controller.Decode(Clipboard.GetText());
            if (profile == null) {
                MessageBox.Show("The clipboard does not hold a profile.");
                return;
            }
            if (!ProfileImportPreviewDialog.Confirm(profile[1]))
                return;
            // For example, a profile exported from "My Searches.sshk" gets a file named "My
            // Searches" plus Constants.Extension in the profile folder.
            string file = Path.Combine(Constants.ProfileLocation, profile[0] + Constants.Extension);
            // ProfileTests shows that Import leaves the controller holding the imported hotkeys;
            // useProfile then makes the file current.
            controller.Import(profile[1], file);
            useProfile(file);
        }

        #endregion

        #region Options and Help

        private void chkStartup_Click(object sender, RoutedEventArgs e) {
            // IsChecked is a nullable bool, and comparing it with true turns null into false.
            StartupManager.SetStartup(chkStartup.IsChecked == true);
        }

        private void chkStartMinimized_Click(object sender, RoutedEventArgs e) {
            StartupManager.SetStartMinimized(chkStartMinimized.IsChecked == true);
        }

        private void chkAutoCopy_Click(object sender, RoutedEventArgs e) {
            // Stored as "1" or "0", which is the form the constructor reads back.
            RegistryManager.Write("AutoCopy", chkAutoCopy.IsChecked == true ? "1" : "0");
        }

        private void SaveLog_Click(object sender, RoutedEventArgs e) {
            string file = askForFile(FileTypes.Save, "Log Files (*.log)|*.log", "Save Error Log", "error.log");
            if (file != null)
                CrashLog.Save(file);
        }

        private void ClearLog_Click(object sender, RoutedEventArgs e) {
            CrashLog.Clear();
        }

        private void Link_Click(object sender, RoutedEventArgs e) {
            Process.Start((string)((FrameworkElement)sender).Tag);
        }

        private void Search_Click(object sender, RoutedEventArgs e) {
            SearchEngine.Search((SearchType)((ComboBoxItem)cmbSearchType.SelectedItem).Tag, txtSearch.Text);
        }

        #endregion
    }
}
