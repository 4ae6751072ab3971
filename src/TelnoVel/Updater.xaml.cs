/*
 * Runs the update sequence in a modal window. It first compares a downloaded version string with
 * the running assembly's version; if the server's is newer, it downloads the installer to a temp
 * file, starts it and shuts the application down. Otherwise it downloads the categories XML, then
 * the help XML, stores each in the registry under "Categories" and "Help", and closes. One
 * WebClient and the dlState field link the steps, and any error closes the window, which ends the
 * sequence.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Net;
using System.IO;
using Obberen;

namespace TelnoVel {
    /// <summary>
    /// Interaction logic for Updater.xaml
    /// </summary>
    public partial class Updater : Window {

        #region Members
        enum DownloadState { Categories, Help, Software }
        #endregion

        #region Properties
        private WebClient wc;
        /// <summary>
        /// This starts as Categories, the enum's first member, so the first DownloadDataCompleted
        /// is treated as the categories download.
        /// </summary>
        private DownloadState dlState;
        private string tmpSoftwarePath;
        #endregion

        #region Constructor

        private Updater() {
            InitializeComponent();
            this.Loaded += Updater_Loaded;
        }

        void Updater_Loaded( object sender, RoutedEventArgs e ) {
            this.progress.IsIndeterminate = true;

            wc = new WebClient();

            wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(wc_DownloadProgressChanged);
            wc.DownloadDataCompleted += new DownloadDataCompletedEventHandler(wc_DownloadDataCompleted);
            wc.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(wc_DownloadFileCompleted);

            // The check runs on a separate thread because checkSoftware downloads the version text
            // synchronously. UI changes made from there go through Dispatcher.Invoke.
            Thread t = new Thread( () => { beginUpdateCheck(); } );
            t.Start();
        }
        #endregion
        const string SOFTWARE_VERSION = "http://updates.example/nest/update.txt";
        const string SOFTWARE_UPDATE = "http://updates.example/nest/Obberen Research Software Setup.exe";
        const string CATEGORY_UPDATE = "http://updates.example/nest/categories.xml";
        const string HELP_UPDATE = "http://updates.example/nest/help.xml";

        void beginUpdateCheck() {
            checkSoftware();
        }


        void checkCategories() {
            updateStatus("Downloading categories...");
            try {
                this.wc.DownloadDataAsync(new Uri(CATEGORY_UPDATE));
            }
            catch (Exception ex) {
                CrashLog.WriteLog(ex);
                Dispatcher.Invoke( new Action( Close ) );
            }
        }

        void wc_DownloadProgressChanged( object sender, DownloadProgressChangedEventArgs e ) {
            Dispatcher.Invoke( new Action( () => 
            {
                if ( this.progress.IsIndeterminate )
                    progress.IsIndeterminate = false;
                this.progress.Value = e.ProgressPercentage; 
            }) );
        }

        void wc_DownloadDataCompleted( object sender, DownloadDataCompletedEventArgs e ) {
            switch ( dlState ) {
                case DownloadState.Categories:
                case DownloadState.Help:
                    if ( e.Error == null ) // no error
                    {
                        // The bytes are decoded as UTF-8 and encoded again, so the stored value is
                        // the re-encoded text, with any invalid byte sequences replaced.
                        string str = System.Text.Encoding.UTF8.GetString( e.Result );
                        byte[] data = System.Text.Encoding.UTF8.GetBytes( str );

                        Obberen.Util.RegistryManager.Write( dlState == DownloadState.Categories ? "Categories" : "Help", data );
                    }
                    else {
                        Dispatcher.Invoke( new Action( Close ) );
                        return;
                    }

                    // The categories download is always followed by the help download. After help,
                    // the window closes and Check returns.
                    if ( dlState == DownloadState.Categories ) {
                        dlState = DownloadState.Help;
                        checkHelp();
                    }
                    else
                        Dispatcher.Invoke( new Action( Close ) );

                    break;
                default:
                    break;
            }
        }

        void wc_DownloadFileCompleted( object sender, System.ComponentModel.AsyncCompletedEventArgs e ) {
            if ( e.Error != null ) {
                Dispatcher.Invoke( new Action( Close ) );
                return;
            }
            // The installer is started first, and then the application is shut down through the
            // dispatcher.
            Process.Start( tmpSoftwarePath );
            Dispatcher.Invoke( new Action( Application.Current.Shutdown ) );
        }

        void checkHelp() {
            updateStatus("Downloading help...");
            try {
                this.wc.DownloadDataAsync(new Uri(HELP_UPDATE));
            }
            catch (Exception ex) {
                CrashLog.WriteLog(ex);
                Dispatcher.Invoke(new Action(Close));
            }
        }

        void checkSoftware() {
            try {
                updateStatus("Checking for software update...");
                // The version file must hold text that Version can parse, such as 2.1.0. Anything
                // else throws into the outer catch, which logs the error and closes the window.
                Version currentSoftwareVersion = new Version( wc.DownloadString( SOFTWARE_VERSION ) );

                if ( currentSoftwareVersion.CompareTo( System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ) > 0 ) {
                    // GetTempFileName creates an empty file. Appending .exe gives a separate path
                    // with an executable extension for Process.Start.
                    tmpSoftwarePath = System.IO.Path.GetTempFileName() + ".exe";
                    updateStatus("Downloading software update...");
                    try {
                        this.wc.DownloadFileAsync(new Uri(SOFTWARE_UPDATE), tmpSoftwarePath);
                    }
                    catch (Exception ex) {
                        CrashLog.WriteLog(ex);
                        Dispatcher.Invoke(new Action(Close));
                    }
                }
                else
                    checkCategories();
            }
            catch (Exception ex) {
                CrashLog.WriteLog(ex);
                Dispatcher.Invoke(new Action(Close));
            }

        }

        void updateStatus(string s) {
            Dispatcher.Invoke( new Action( () => { lblStatus.Content = s; } ) );
        }

        /// <summary>
        /// ShowDialog blocks until the window closes at the end of the sequence or on an error.
        /// </summary>
        public static void Check() {
            Updater updater = new Updater();
            updater.ShowDialog();
        }
    }
}
