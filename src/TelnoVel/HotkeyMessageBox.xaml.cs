/*
 * Shows a modal confirmation after a hotkey is added, with the hotkey's readable key name in the
 * message and the system asterisk sound. Callers go through the static Show because the
 * constructor is private.
 */
using Obberen;
using System.Windows;

namespace TelnoVel
{
    /// <summary>
    /// Interaction logic for HotkeyMessageBox.xaml
    /// </summary>
    public partial class HotkeyMessageBox : Window
    {
        /// <summary>
        /// {0} is filled with hk.Key.ReadableKey.
        /// </summary>
        const string MSG = "Your new Hotkey has been added to your library.\r\n\r\nNow highlight some text and press Tilde + {0}!";
        private HotKey hk;

        private HotkeyMessageBox(HotKey hk)
        {
            InitializeComponent();

            this.message.Text = string.Format(MSG, hk.Key.ReadableKey);
            this.hk = hk;

            this.btnOkay.Click += new RoutedEventHandler(btnOkay_Click);

            System.Media.SystemSounds.Asterisk.Play();
        }

        private void btnOkay_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        public static void Show(HotKey hk)
        {
            HotkeyMessageBox box = new HotkeyMessageBox(hk);
         
            // ShowDialog blocks the caller until the Okay button closes the window.
            box.ShowDialog();
        }
    }
}
