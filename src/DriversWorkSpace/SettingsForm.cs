/*
 * Lets the user edit the settings held in Config. UpdateSettings copies Config.Settings into the
 * text boxes, showing millisecond intervals as seconds and times as HH:mm, and OkButton_Click
 * parses the boxes back into a new Settings object. TryParseInteger and TryParseDateTime report
 * each field's outcome through the shared m_fieldValid flag, so that flag must be read right after
 * each call to color that field. Config is written only when every field parses, the passwords
 * match and something differs. Focus handlers show the on-screen keyboard while a box is being
 * edited.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZALTANO.DriversWorkSpace.Exchange;

namespace ZALTANO.DriversWorkSpace {
    public partial class SettingsForm : Form {
        /// <summary>
        /// Holds only the outcome of the most recent TryParseInteger or TryParseDateTime call; each
        /// call first resets it to true, so it must be read before the next parse.
        /// </summary>
        private bool m_fieldValid;

        #region Конструкторы

        public SettingsForm() {
            InitializeComponent();
        }

        #endregion

        #region Открытые методы

        public void UpdateSettings( bool updateFromServer ) {
            Description.Text = Config.Settings.Description;
            TimeBeginning.Text = Config.Settings.TimeBeginning.ToString( "HH:mm" );
            TimeEnd.Text = Config.Settings.TimeEnd.ToString( "HH:mm" );
            // Intervals are kept in milliseconds and shown as whole seconds by integer division,
            // e.g. 30500 shows as "30"; TryParseConfig multiplies back by 1000, so a sub-second
            // part does not survive a save.
            SendingInterval.Text = ( Config.Settings.SendingInterval / 1000 ).ToString();
            PollingInterval.Text = ( Config.Settings.PollingInterval / 1000 ).ToString();
            StoringInterval.Text = ( Config.Settings.StoringInterval / 1000 ).ToString();
            Server.Text = Config.Settings.Server;
            Password.Text = Config.Settings.Password;
            ConfirmPassword.Text = Config.Settings.Password;
            Port.Text = Config.Settings.Port.ToString();
            CommPort.Text = Config.Settings.CommPort;
            BaudRate.Text = Config.Settings.BaudRate.ToString();
            CityGuideDirectory.Text = Config.CityGuideDirectory;
            IndividualSettings.Checked = Config.Settings.IndividualSettings;
            VersionLabel.Text = Config.Version;

            // When server-pushed settings arrive while the dialog is open, the boxes have just
            // been overwritten, so the dialog tells the user and closes.
            if ( updateFromServer && Visible ) {
                MessageBox.Show( "Приняты новые настройки с сервера.", "Настройки" );
                Close();
            }
        }

        #endregion

        #region Обработчики событий

        private void OkButton_Click( object sender, EventArgs e ) {
            Settings settings;

            if ( TryParseConfig( out settings ) ) {
                // An unchanged result still closes the dialog, but with Cancel, so the caller can
                // tell that nothing was stored.
                if ( ConfigChanged( settings ) ) {
                    Config.Settings = settings;
                    Config.CityGuideDirectory = CityGuideDirectory.Text;
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else {
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
            }
            else {
                MessageBox.Show( "Параметры указаны не верно." );
            }
        }

        private bool ConfigChanged( Settings settings ) {
            var result = false;

            // The directory lives outside Settings, so it is compared separately from the settings
            // object.
            if ( Config.Settings != settings || Config.CityGuideDirectory != CityGuideDirectory.Text ) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The ref flag is only ever cleared, never set back, so one bad field fails the whole
        /// parse while the remaining fields are still read and colored, each by its own parse.
        /// </summary>
        private bool TryParseConfig( out Settings settings ) {
            var result = true;
            settings = new Settings();
            settings.Description = Description.Text;
            settings.TimeBeginning = TryParseDateTime( TimeBeginning.Text, ref result );
            TimeBeginning.BackColor = m_fieldValid ? Color.White : Color.Pink;
            settings.TimeEnd = TryParseDateTime( TimeEnd.Text, ref result );
            TimeEnd.BackColor = m_fieldValid ? Color.White : Color.Pink;
            // Seconds typed here become milliseconds, e.g. 15 becomes 15000; a failed parse yields
            // 0, which stays 0.
            settings.SendingInterval = TryParseInteger( SendingInterval.Text, ref result ) * 1000;
            SendingInterval.BackColor = m_fieldValid ? Color.White : Color.Pink;
            settings.PollingInterval = TryParseInteger( PollingInterval.Text, ref result ) * 1000;
            PollingInterval.BackColor = m_fieldValid ? Color.White : Color.Pink;
            settings.StoringInterval = TryParseInteger( StoringInterval.Text, ref result ) * 1000;
            StoringInterval.BackColor = m_fieldValid ? Color.White : Color.Pink;
            // Server and CommPort are copied exactly as typed, with no check.
            settings.Server = Server.Text;
            settings.Port = TryParseInteger( Port.Text, ref result );
            Port.BackColor = m_fieldValid ? Color.White : Color.Pink;
            settings.CommPort = CommPort.Text;
            settings.BaudRate = TryParseInteger( BaudRate.Text, ref result );
            BaudRate.BackColor = m_fieldValid ? Color.White : Color.Pink;
            settings.IndividualSettings = IndividualSettings.Checked;

            // A mismatch fails the whole parse and marks both boxes, and settings.Password is left
            // at its default.
            if ( Password.Text == ConfirmPassword.Text ) {
                settings.Password = Password.Text;
                Password.BackColor = Color.White;
                ConfirmPassword.BackColor = Color.White;
            }
            else {
                result = false;
                Password.BackColor = Color.Pink;
                ConfirmPassword.BackColor = Color.Pink;
            }
            return result;
        }

        private Int32 TryParseInteger( String text, ref Boolean result ) {
            Int32 value = 0;
            m_fieldValid = true;

            try {
                // Empty, non-numeric or out-of-range text makes Int32.Parse throw; any exception
                // marks the field invalid, and the method returns 0.
                value = Int32.Parse( text );
            }
            catch {
                m_fieldValid = false;
                result = false;
            }
            return value;
        }

        private DateTime TryParseDateTime( String text, ref Boolean result ) {
            DateTime value = DateTime.MinValue;
            m_fieldValid = true;

            try {
                // Only the time part comes from the user; a fixed date is added in front, e.g.
                // "8:30" becomes "01.01.0001 8:30:00". DateTime.Parse follows the current culture,
                // so the day.month.year prefix depends on it. On failure the method returns
                // DateTime.MinValue.
                value = DateTime.Parse( "01.01.0001 " + text.Trim() + ":00" );
            }
            catch {
                m_fieldValid = false;
                result = false;
            }
            return value;
        }

        private void BrowseButton_Click( object sender, EventArgs e ) {
            // The dialog opens in the folder above the current text. The user picks the
            // CityGuideCE executable, and only its folder is kept.
            var path = Path.GetDirectoryName( CityGuideDirectory.Text );

            OpenDirectory.InitialDirectory = path;

            if ( OpenDirectory.ShowDialog() == DialogResult.OK ) {
                CityGuideDirectory.Text = Path.GetDirectoryName( OpenDirectory.FileName );
            }
        }

        private void Elements_GotFocus( object sender, EventArgs e ) {
            // Every text box shares these handlers, so the keyboard is on while any of them has
            // focus.
            InputPanel.Enabled = true;
        }

        private void Elements_LostFocus( object sender, EventArgs e ) {
            InputPanel.Enabled = false;
        }

        #endregion

        /// <summary>
        /// Hides the form without closing it, so the form and its field values stay available for
        /// reuse.
        /// </summary>
        internal void HideAll() {
            if ( Visible ) Visible = false;
        }
    }
}
