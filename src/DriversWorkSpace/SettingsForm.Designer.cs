namespace ZALTANO.DriversWorkSpace {
    partial class SettingsForm {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.InputPanel = new Microsoft.WindowsCE.Forms.InputPanel( this.components );
            this.OpenDirectory = new System.Windows.Forms.OpenFileDialog();
            this.TimeBeginning = new System.Windows.Forms.TextBox();
            this.TimeEnd = new System.Windows.Forms.TextBox();
            this.SendingInterval = new System.Windows.Forms.TextBox();
            this.PollingInterval = new System.Windows.Forms.TextBox();
            this.StoringInterval = new System.Windows.Forms.TextBox();
            this.Server = new System.Windows.Forms.TextBox();
            this.Port = new System.Windows.Forms.TextBox();
            this.CommPort = new System.Windows.Forms.TextBox();
            this.BaudRate = new System.Windows.Forms.TextBox();
            this.Password = new System.Windows.Forms.TextBox();
            this.CityGuideDirectory = new System.Windows.Forms.TextBox();
            this.IndividualSettings = new System.Windows.Forms.CheckBox();
            this.Description = new System.Windows.Forms.TextBox();
            this.ConfirmPassword = new System.Windows.Forms.TextBox();
            this.VersionLabel = new System.Windows.Forms.Label();
            this.BrowseButton = new System.Windows.Forms.Button();
            System.Windows.Forms.Label TimeBeginningLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label TimeEndLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label SendingIntervalLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label PollingIntervalLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label StoringIntervalLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label ServerLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label PortLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label CommPortLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label BaudRateLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label PasswordLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label CityGuideDirectoryLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Button CancelButton = new System.Windows.Forms.Button();
            System.Windows.Forms.Label DescriptionLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Label ConfirmPasswordLabel = new System.Windows.Forms.Label();
            System.Windows.Forms.Button OkButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TimeBeginningLabel
            // 
            TimeBeginningLabel.BackColor = System.Drawing.Color.Black;
            TimeBeginningLabel.ForeColor = System.Drawing.Color.Lime;
            TimeBeginningLabel.Location = new System.Drawing.Point( 3, 28 );
            TimeBeginningLabel.Name = "TimeBeginningLabel";
            TimeBeginningLabel.Size = new System.Drawing.Size( 127, 21 );
            TimeBeginningLabel.Text = "Время начала:";
            // 
            // TimeEndLabel
            // 
            TimeEndLabel.BackColor = System.Drawing.Color.Black;
            TimeEndLabel.ForeColor = System.Drawing.Color.Lime;
            TimeEndLabel.Location = new System.Drawing.Point( 244, 28 );
            TimeEndLabel.Name = "TimeEndLabel";
            TimeEndLabel.Size = new System.Drawing.Size( 127, 21 );
            TimeEndLabel.Text = "Время окончания:";
            // 
            // SendingIntervalLabel
            // 
            SendingIntervalLabel.BackColor = System.Drawing.Color.Black;
            SendingIntervalLabel.ForeColor = System.Drawing.Color.Lime;
            SendingIntervalLabel.Location = new System.Drawing.Point( 3, 53 );
            SendingIntervalLabel.Name = "SendingIntervalLabel";
            SendingIntervalLabel.Size = new System.Drawing.Size( 127, 21 );
            SendingIntervalLabel.Text = "Интервал отправки:";
            // 
            // PollingIntervalLabel
            // 
            PollingIntervalLabel.BackColor = System.Drawing.Color.Black;
            PollingIntervalLabel.ForeColor = System.Drawing.Color.Lime;
            PollingIntervalLabel.Location = new System.Drawing.Point( 244, 53 );
            PollingIntervalLabel.Name = "PollingIntervalLabel";
            PollingIntervalLabel.Size = new System.Drawing.Size( 127, 21 );
            PollingIntervalLabel.Text = "Интервал получения:";
            // 
            // StoringIntervalLabel
            // 
            StoringIntervalLabel.BackColor = System.Drawing.Color.Black;
            StoringIntervalLabel.ForeColor = System.Drawing.Color.Lime;
            StoringIntervalLabel.Location = new System.Drawing.Point( 3, 78 );
            StoringIntervalLabel.Name = "StoringIntervalLabel";
            StoringIntervalLabel.Size = new System.Drawing.Size( 127, 21 );
            StoringIntervalLabel.Text = "Интервал хранения:";
            // 
            // ServerLabel
            // 
            ServerLabel.BackColor = System.Drawing.Color.Black;
            ServerLabel.ForeColor = System.Drawing.Color.Lime;
            ServerLabel.Location = new System.Drawing.Point( 3, 103 );
            ServerLabel.Name = "ServerLabel";
            ServerLabel.Size = new System.Drawing.Size( 127, 21 );
            ServerLabel.Text = "Сервер:";
            // 
            // PortLabel
            // 
            PortLabel.BackColor = System.Drawing.Color.Black;
            PortLabel.ForeColor = System.Drawing.Color.Lime;
            PortLabel.Location = new System.Drawing.Point( 244, 103 );
            PortLabel.Name = "PortLabel";
            PortLabel.Size = new System.Drawing.Size( 127, 21 );
            PortLabel.Text = "Порт:";
            // 
            // CommPortLabel
            // 
            CommPortLabel.BackColor = System.Drawing.Color.Black;
            CommPortLabel.ForeColor = System.Drawing.Color.Lime;
            CommPortLabel.Location = new System.Drawing.Point( 3, 128 );
            CommPortLabel.Name = "CommPortLabel";
            CommPortLabel.Size = new System.Drawing.Size( 127, 21 );
            CommPortLabel.Text = "Порт GPS:";
            // 
            // BaudRateLabel
            // 
            BaudRateLabel.BackColor = System.Drawing.Color.Black;
            BaudRateLabel.ForeColor = System.Drawing.Color.Lime;
            BaudRateLabel.Location = new System.Drawing.Point( 244, 128 );
            BaudRateLabel.Name = "BaudRateLabel";
            BaudRateLabel.Size = new System.Drawing.Size( 127, 21 );
            BaudRateLabel.Text = "Скорость порта GPS:";
            // 
            // PasswordLabel
            // 
            PasswordLabel.BackColor = System.Drawing.Color.Black;
            PasswordLabel.ForeColor = System.Drawing.Color.Lime;
            PasswordLabel.Location = new System.Drawing.Point( 6, 153 );
            PasswordLabel.Name = "PasswordLabel";
            PasswordLabel.Size = new System.Drawing.Size( 127, 21 );
            PasswordLabel.Text = "Пароль:";
            // 
            // CityGuideDirectoryLabel
            // 
            CityGuideDirectoryLabel.BackColor = System.Drawing.Color.Black;
            CityGuideDirectoryLabel.ForeColor = System.Drawing.Color.Lime;
            CityGuideDirectoryLabel.Location = new System.Drawing.Point( 3, 178 );
            CityGuideDirectoryLabel.Name = "CityGuideDirectoryLabel";
            CityGuideDirectoryLabel.Size = new System.Drawing.Size( 127, 21 );
            CityGuideDirectoryLabel.Text = "Каталог CityGuide:";
            // 
            // CancelButton
            // 
            CancelButton.BackColor = System.Drawing.Color.Black;
            CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            CancelButton.ForeColor = System.Drawing.Color.Lime;
            CancelButton.Location = new System.Drawing.Point( 405, 229 );
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new System.Drawing.Size( 72, 20 );
            CancelButton.TabIndex = 17;
            CancelButton.Text = "Отмена";
            // 
            // DescriptionLabel
            // 
            DescriptionLabel.BackColor = System.Drawing.Color.Black;
            DescriptionLabel.ForeColor = System.Drawing.Color.Lime;
            DescriptionLabel.Location = new System.Drawing.Point( 3, 3 );
            DescriptionLabel.Name = "DescriptionLabel";
            DescriptionLabel.Size = new System.Drawing.Size( 127, 21 );
            DescriptionLabel.Text = "Описание:";
            // 
            // ConfirmPasswordLabel
            // 
            ConfirmPasswordLabel.BackColor = System.Drawing.Color.Black;
            ConfirmPasswordLabel.ForeColor = System.Drawing.Color.Lime;
            ConfirmPasswordLabel.Location = new System.Drawing.Point( 244, 153 );
            ConfirmPasswordLabel.Name = "ConfirmPasswordLabel";
            ConfirmPasswordLabel.Size = new System.Drawing.Size( 127, 21 );
            ConfirmPasswordLabel.Text = "Подтверждение:";
            // 
            // OkButton
            // 
            OkButton.BackColor = System.Drawing.Color.Black;
            OkButton.ForeColor = System.Drawing.Color.Lime;
            OkButton.Location = new System.Drawing.Point( 327, 229 );
            OkButton.Name = "OkButton";
            OkButton.Size = new System.Drawing.Size( 72, 20 );
            OkButton.TabIndex = 16;
            OkButton.Text = "ОК";
            OkButton.Click += new System.EventHandler( this.OkButton_Click );
            // 
            // OpenDirectory
            // 
            this.OpenDirectory.Filter = "CityGuideCE|CityGuideCE.exe";
            // 
            // TimeBeginning
            // 
            this.TimeBeginning.BackColor = System.Drawing.Color.Black;
            this.TimeBeginning.ForeColor = System.Drawing.Color.Lime;
            this.TimeBeginning.Location = new System.Drawing.Point( 136, 28 );
            this.TimeBeginning.Name = "TimeBeginning";
            this.TimeBeginning.Size = new System.Drawing.Size( 101, 21 );
            this.TimeBeginning.TabIndex = 2;
            this.TimeBeginning.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.TimeBeginning.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // TimeEnd
            // 
            this.TimeEnd.BackColor = System.Drawing.Color.Black;
            this.TimeEnd.ForeColor = System.Drawing.Color.Lime;
            this.TimeEnd.Location = new System.Drawing.Point( 377, 28 );
            this.TimeEnd.Name = "TimeEnd";
            this.TimeEnd.Size = new System.Drawing.Size( 100, 21 );
            this.TimeEnd.TabIndex = 3;
            this.TimeEnd.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.TimeEnd.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // SendingInterval
            // 
            this.SendingInterval.BackColor = System.Drawing.Color.Black;
            this.SendingInterval.ForeColor = System.Drawing.Color.Lime;
            this.SendingInterval.Location = new System.Drawing.Point( 136, 53 );
            this.SendingInterval.Name = "SendingInterval";
            this.SendingInterval.Size = new System.Drawing.Size( 100, 21 );
            this.SendingInterval.TabIndex = 4;
            this.SendingInterval.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.SendingInterval.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // PollingInterval
            // 
            this.PollingInterval.BackColor = System.Drawing.Color.Black;
            this.PollingInterval.ForeColor = System.Drawing.Color.Lime;
            this.PollingInterval.Location = new System.Drawing.Point( 377, 53 );
            this.PollingInterval.Name = "PollingInterval";
            this.PollingInterval.Size = new System.Drawing.Size( 100, 21 );
            this.PollingInterval.TabIndex = 5;
            this.PollingInterval.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.PollingInterval.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // StoringInterval
            // 
            this.StoringInterval.BackColor = System.Drawing.Color.Black;
            this.StoringInterval.ForeColor = System.Drawing.Color.Lime;
            this.StoringInterval.Location = new System.Drawing.Point( 136, 78 );
            this.StoringInterval.Name = "StoringInterval";
            this.StoringInterval.Size = new System.Drawing.Size( 100, 21 );
            this.StoringInterval.TabIndex = 6;
            this.StoringInterval.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.StoringInterval.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // Server
            // 
            this.Server.BackColor = System.Drawing.Color.Black;
            this.Server.ForeColor = System.Drawing.Color.Lime;
            this.Server.Location = new System.Drawing.Point( 136, 103 );
            this.Server.Name = "Server";
            this.Server.Size = new System.Drawing.Size( 100, 21 );
            this.Server.TabIndex = 7;
            this.Server.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.Server.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // Port
            // 
            this.Port.BackColor = System.Drawing.Color.Black;
            this.Port.ForeColor = System.Drawing.Color.Lime;
            this.Port.Location = new System.Drawing.Point( 377, 103 );
            this.Port.Name = "Port";
            this.Port.Size = new System.Drawing.Size( 100, 21 );
            this.Port.TabIndex = 8;
            this.Port.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.Port.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // CommPort
            // 
            this.CommPort.BackColor = System.Drawing.Color.Black;
            this.CommPort.ForeColor = System.Drawing.Color.Lime;
            this.CommPort.Location = new System.Drawing.Point( 136, 128 );
            this.CommPort.Name = "CommPort";
            this.CommPort.Size = new System.Drawing.Size( 100, 21 );
            this.CommPort.TabIndex = 9;
            this.CommPort.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.CommPort.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // BaudRate
            // 
            this.BaudRate.BackColor = System.Drawing.Color.Black;
            this.BaudRate.ForeColor = System.Drawing.Color.Lime;
            this.BaudRate.Location = new System.Drawing.Point( 377, 128 );
            this.BaudRate.Name = "BaudRate";
            this.BaudRate.Size = new System.Drawing.Size( 100, 21 );
            this.BaudRate.TabIndex = 10;
            this.BaudRate.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.BaudRate.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // Password
            // 
            this.Password.BackColor = System.Drawing.Color.Black;
            this.Password.ForeColor = System.Drawing.Color.Lime;
            this.Password.Location = new System.Drawing.Point( 136, 153 );
            this.Password.Name = "Password";
            this.Password.PasswordChar = '*';
            this.Password.Size = new System.Drawing.Size( 100, 21 );
            this.Password.TabIndex = 11;
            this.Password.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.Password.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // CityGuideDirectory
            // 
            this.CityGuideDirectory.BackColor = System.Drawing.Color.Black;
            this.CityGuideDirectory.ForeColor = System.Drawing.Color.Lime;
            this.CityGuideDirectory.Location = new System.Drawing.Point( 136, 178 );
            this.CityGuideDirectory.Name = "CityGuideDirectory";
            this.CityGuideDirectory.Size = new System.Drawing.Size( 263, 21 );
            this.CityGuideDirectory.TabIndex = 13;
            this.CityGuideDirectory.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.CityGuideDirectory.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // IndividualSettings
            // 
            this.IndividualSettings.BackColor = System.Drawing.Color.Black;
            this.IndividualSettings.ForeColor = System.Drawing.Color.Lime;
            this.IndividualSettings.Location = new System.Drawing.Point( 3, 205 );
            this.IndividualSettings.Name = "IndividualSettings";
            this.IndividualSettings.Size = new System.Drawing.Size( 474, 20 );
            this.IndividualSettings.TabIndex = 15;
            this.IndividualSettings.Text = "Индивидуальные настройки";
            // 
            // Description
            // 
            this.Description.BackColor = System.Drawing.Color.Black;
            this.Description.ForeColor = System.Drawing.Color.Lime;
            this.Description.Location = new System.Drawing.Point( 136, 3 );
            this.Description.MaxLength = 250;
            this.Description.Name = "Description";
            this.Description.Size = new System.Drawing.Size( 341, 21 );
            this.Description.TabIndex = 1;
            this.Description.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.Description.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // ConfirmPassword
            // 
            this.ConfirmPassword.BackColor = System.Drawing.Color.Black;
            this.ConfirmPassword.ForeColor = System.Drawing.Color.Lime;
            this.ConfirmPassword.Location = new System.Drawing.Point( 377, 153 );
            this.ConfirmPassword.Name = "ConfirmPassword";
            this.ConfirmPassword.PasswordChar = '*';
            this.ConfirmPassword.Size = new System.Drawing.Size( 100, 21 );
            this.ConfirmPassword.TabIndex = 12;
            this.ConfirmPassword.GotFocus += new System.EventHandler( this.Elements_GotFocus );
            this.ConfirmPassword.LostFocus += new System.EventHandler( this.Elements_LostFocus );
            // 
            // VersionLabel
            // 
            this.VersionLabel.BackColor = System.Drawing.Color.Black;
            this.VersionLabel.ForeColor = System.Drawing.Color.Lime;
            this.VersionLabel.Location = new System.Drawing.Point( 6, 228 );
            this.VersionLabel.Name = "VersionLabel";
            this.VersionLabel.Size = new System.Drawing.Size( 100, 20 );
            // 
            // BrowseButton
            // 
            this.BrowseButton.BackColor = System.Drawing.Color.Black;
            this.BrowseButton.ForeColor = System.Drawing.Color.Lime;
            this.BrowseButton.Location = new System.Drawing.Point( 405, 178 );
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new System.Drawing.Size( 72, 21 );
            this.BrowseButton.TabIndex = 14;
            this.BrowseButton.Text = "Обзор";
            this.BrowseButton.Click += new System.EventHandler( this.BrowseButton_Click );
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.AutoScrollMargin = new System.Drawing.Size( 3, 3 );
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size( 480, 252 );
            this.Controls.Add( this.BrowseButton );
            this.Controls.Add( this.VersionLabel );
            this.Controls.Add( this.ConfirmPassword );
            this.Controls.Add( ConfirmPasswordLabel );
            this.Controls.Add( this.Description );
            this.Controls.Add( DescriptionLabel );
            this.Controls.Add( OkButton );
            this.Controls.Add( CancelButton );
            this.Controls.Add( this.IndividualSettings );
            this.Controls.Add( this.CityGuideDirectory );
            this.Controls.Add( this.Password );
            this.Controls.Add( this.BaudRate );
            this.Controls.Add( this.CommPort );
            this.Controls.Add( this.Port );
            this.Controls.Add( this.Server );
            this.Controls.Add( this.StoringInterval );
            this.Controls.Add( this.PollingInterval );
            this.Controls.Add( this.SendingInterval );
            this.Controls.Add( this.TimeEnd );
            this.Controls.Add( this.TimeBeginning );
            this.Controls.Add( CityGuideDirectoryLabel );
            this.Controls.Add( PasswordLabel );
            this.Controls.Add( BaudRateLabel );
            this.Controls.Add( CommPortLabel );
            this.Controls.Add( PortLabel );
            this.Controls.Add( ServerLabel );
            this.Controls.Add( StoringIntervalLabel );
            this.Controls.Add( PollingIntervalLabel );
            this.Controls.Add( SendingIntervalLabel );
            this.Controls.Add( TimeEndLabel );
            this.Controls.Add( TimeBeginningLabel );
            this.ForeColor = System.Drawing.Color.Lime;
            this.Name = "SettingsForm";
            this.Text = "SettingsForm";
            this.TopMost = true;
            this.ResumeLayout( false );
        }

        #endregion

        private System.Windows.Forms.OpenFileDialog OpenDirectory;
        private System.Windows.Forms.TextBox TimeBeginning;
        private System.Windows.Forms.TextBox TimeEnd;
        private System.Windows.Forms.TextBox SendingInterval;
        private System.Windows.Forms.TextBox PollingInterval;
        private System.Windows.Forms.TextBox StoringInterval;
        private System.Windows.Forms.TextBox Server;
        private System.Windows.Forms.TextBox Port;
        private System.Windows.Forms.TextBox CommPort;
        private System.Windows.Forms.TextBox BaudRate;
        private System.Windows.Forms.TextBox Password;
        private System.Windows.Forms.TextBox CityGuideDirectory;
        private System.Windows.Forms.TextBox Description;
        private System.Windows.Forms.TextBox ConfirmPassword;
        private System.Windows.Forms.Label VersionLabel;
        private System.Windows.Forms.CheckBox IndividualSettings;
        private System.Windows.Forms.Button BrowseButton;
        private Microsoft.WindowsCE.Forms.InputPanel InputPanel;
    }
}
