/*
 * Shows a modal preview of the hotkeys in a Base64-encoded profile and reports whether the user
 * accepts the import. The constructor decodes the profile into HotKey objects and binds them to
 * the list, grouped by ExpandHeader and sorted by Name. Confirm returns the dialog's result, and
 * closing the window without either button counts as a rejection.
 */
using Obberen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace TelnoVel {
    /// <summary>
    /// Interaction logic for ProfileImportPreviewDialog.xaml
    /// </summary>
    public partial class ProfileImportPreviewDialog : Window {

        #region Members
        /// <summary>
        /// Both buttons set this so that OnClosing leaves DialogResult as the button set it.
        /// </summary>
        bool selectedAnswer = false;
        #endregion

        #region Properties

        private ObservableCollection<HotKey> HotKeys {
            get;
            set;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The constructor is private, so the dialog is created only through Confirm.
        /// </summary>
        private ProfileImportPreviewDialog( string profile ) {
            InitializeComponent();
            HotKeys = new ObservableCollection<HotKey>();

            loadProfile( profile );

            lstHotkeys.ItemsSource = HotKeys;
            CollectionView view = (CollectionView)CollectionViewSource.GetDefaultView(lstHotkeys.ItemsSource);
            view.GroupDescriptions.Add(new PropertyGroupDescription("ExpandHeader"));
            view.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }
        /// <summary>
        /// The profile is a series of records read until the stream ends: an Int32 key code, a name
        /// string, an Int32 URL count, then pairs of strings for HotkeyURL. The do/while reads one
        /// pair before checking the count, so a stored count of 0 or 1 both yield one pair. A
        /// truncated record makes BinaryReader throw out of the constructor.
        /// </summary>
        private void loadProfile( string profile ) {
            using ( MemoryStream ms = new MemoryStream( Convert.FromBase64String( profile ) ) ) {
                using ( BinaryReader reader = new BinaryReader( ms ) ) {
                    while ( ms.Position < ms.Length ) {
                        NiceKey key = new NiceKey( (System.Windows.Forms.Keys)reader.ReadInt32() );
                        string name = reader.ReadString();
                        int count = reader.ReadInt32();

                        List<HotkeyURL> urls = new List<HotkeyURL>();
                        do {
                            urls.Add( new HotkeyURL( reader.ReadString(), reader.ReadString() ) );
                        } while ( --count > 0 );
                        HotKey hk = new HotKey( key, name, urls.ToArray() );
                        HotKeys.Add( hk );
                    }
                }
            }
        }
        #endregion

        protected override void OnClosing( CancelEventArgs e ) {
            // When the window closes without a button having been pressed, DialogResult is set to
            // false, so Confirm reports a rejection.
            if ( !selectedAnswer ) {
                this.DialogResult = false;
            }
            base.OnClosing( e );
        }

        public static bool Confirm( string profile) {
            ProfileImportPreviewDialog dialog = new ProfileImportPreviewDialog( profile);
            return dialog.ShowDialog().Value;
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            selectedAnswer = true;
            this.DialogResult = true;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e) {
            selectedAnswer = true;
            this.DialogResult = false;
        }
    }
}
