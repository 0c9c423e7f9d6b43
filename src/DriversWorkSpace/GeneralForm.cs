/*
 * A small borderless, always-on-top window that shows only a logo image and leads to the other
 * screens. Clicking the logo hides the window and opens HaulForm as a dialog. ShowForm then
 * follows DialogResult.Ignore back and forth between HaulForm and MessagesForm until a dialog
 * closes another way, and the logo reappears. Dragging the logo moves the window; every change of
 * position or size goes through FixLocation, which keeps the window on the primary screen's
 * working area and stores its position in Config.GeneralFormPosition. Events from the child forms
 * are passed on through SMSMessageSended, MessageSended and SettingsChanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ZALTANO.DriversWorkSpace.Exchange;
using Message = ZALTANO.DriversWorkSpace.Exchange.Message;

namespace ZALTANO.DriversWorkSpace
{
    public class GeneralForm : Form
    {
        public enum Forms
        {
            GeneralForm,
            MessagesForm,
            HaulForm
        }

        /// <summary>
        /// Raised with the message and the delivery id each time HaulForm reports a sent message.
        /// </summary>
        public event Action<Message, string> SMSMessageSended;

        public Action<Message> MessageSended { get; set; }
        public Action SettingsChanged { get; set; }
        private IContainer components = null;
        private int m_lastMouseX;
        private int m_lastMouseY;
        /// <summary>
        /// Set once a drag passes the threshold in Logo_MouseMove; Logo_Click checks it so that
        /// releasing after a drag opens no form.
        /// </summary>
        private bool m_moved;
        private MessagesForm m_messagesForm;
        private WarningForm m_warningForm;

        public GeneralForm()
        {
            this.SuspendLayout();
            InitializeComponent();
            // Goes through the hiding Location property, so a stored position outside the screen
            // is clamped before the form appears.
            this.Location = Config.GeneralFormPosition;

            LoadDefaultLogo();
            PrepareForms();
            this.ResumeLayout();
        }

        private void PrepareForms()
        {
            HaulForm = new HaulForm();
            HaulForm.MessageSended += (msg, idDelivery) =>
            {
                if (SMSMessageSended != null)
                    SMSMessageSended(msg, idDelivery);
            };

            m_messagesForm = new MessagesForm();
            m_messagesForm.SettingsChanged += () =>
            {
                if (this.SettingsChanged != null)
                {
                    this.SettingsChanged();
                }
            };
        }

        /// <summary>
        /// These members hide the Form ones, so assignments made through a GeneralForm reference
        /// are clamped by FixLocation; code that uses a Form or Control reference goes around them.
        /// </summary>
        public new Point Location
        {
            get { return base.Location; }
            set { FixLocation(value); }
        }

        public new int Left
        {
            get { return base.Left; }
            set { base.Left = value; FixLocation(Location); }
        }

        public new int Top
        {
            get { return base.Top; }
            set { base.Top = value; FixLocation(Location); }
        }

        public new int Width
        {
            get { return base.Width; }
            set { base.Width = value; FixLocation(Location); }
        }

        public new int Height
        {
            get { return base.Height; }
            set { base.Height = value; FixLocation(Location); }
        }

        public void UpdateMessagesList()
        {
            if (m_messagesForm != null)
            {
                m_messagesForm.UpdateMessagesList();
            }
            if (HaulForm != null)
                if (HaulForm.SmsForm != null)
                    HaulForm.SmsForm.UpdateMessagesList();
        }

        public void UpdateSmsMessagesList()
        {
            if (HaulForm != null)
            {
                HaulForm.UpdateSMSMessagesList();
            }
        }

        public void UpdateSettings(bool updateFromServer)
        {
            this.Location = Config.GeneralFormPosition;

            if (m_messagesForm != null)
            {
                m_messagesForm.UpdateSettings(updateFromServer);
            }
        }

        public void UpdatingRoute()
        {
            m_warningForm = new WarningForm();
            m_warningForm.WarningText = "Обновление маршрута";
            m_warningForm.Show();
        }

        public void RemovingRoute()
        {
            m_warningForm = new WarningForm();
            m_warningForm.WarningText = "Удаление маршрута";
            m_warningForm.Show();
        }

        /// <summary>
        /// Expects UpdatingRoute or RemovingRoute to have created m_warningForm; each of those
        /// calls replaces the field with a new form.
        /// </summary>
        public void RouteUpdated()
        {
            m_warningForm.Close();
            // Mono ignores Close while another modal form is the active one (MessagesForm after its settings)
            m_warningForm.Dispose();
        }

        public HaulForm HaulForm { get; private set; }

        private void Logo_Click(object sender, EventArgs e)
        {
            if (!m_moved)
            {
                ShowForm(Forms.HaulForm);
            }
        }

        /// <summary>
        /// Hides the logo while a dialog is open, and each switch between dialogs calls ShowForm
        /// again, adding one recursion level. Ignore from HaulForm leads to MessagesForm, Ignore
        /// from MessagesForm leads to HaulForm, and any other result makes the logo visible again.
        /// </summary>
        public void ShowForm(Forms formName)
        {
            this.Visible = false;
            Forms form = Forms.GeneralForm;
            switch (formName)
            {
                case Forms.GeneralForm:
                    form = Forms.GeneralForm;
                    break;
                case Forms.MessagesForm:
                    form = ShowDialogMessagesForm();
                    break;
                case Forms.HaulForm:
                    form = ShowDialogHaulForm();
                    break;
            }

            if (form == Forms.GeneralForm)
                this.Visible = true;
            else
                ShowForm(form);
        }

        /// <summary>
        /// OK with a selected list item sends that item's value as a Message; Ignore asks for
        /// HaulForm; any other result returns to the logo.
        /// </summary>
        private Forms ShowDialogMessagesForm()
        {
            DialogResult result = m_messagesForm.ShowDialog();
            if (result == DialogResult.OK)
            {
                if (m_messagesForm.Messages.SelectedItem != null)
                    if (this.MessageSended != null)
                    {
                        this.MessageSended((Message)m_messagesForm.Messages.SelectedItem.Value);
                    }
            }
            else if (result == DialogResult.Ignore)
                return Forms.HaulForm;

            return Forms.GeneralForm;
        }

        private Forms ShowDialogHaulForm()
        {
            DialogResult result = HaulForm.ShowDialog();

            if (result == DialogResult.Ignore)
                return Forms.MessagesForm;
            else
                return Forms.GeneralForm;
        }

        /// <summary>
        /// Records the press point in Logo coordinates and clears the drag flag for a new gesture.
        /// </summary>
        private void Logo_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                m_lastMouseX = e.X;
                m_lastMouseY = e.Y;
                m_moved = false;
            }
        }

        private void Logo_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Offsets are measured from the press point, not from the previous move. The
                // window moves with the cursor, so the press point stays under it, and the
                // difference is the movement since the last step.
                int dX = e.X - m_lastMouseX;
                int dY = e.Y - m_lastMouseY;

                // A drag starts only after the cursor moves more than 7 pixels on either axis: a
                // dX of 8 moves the window, while a dX of 5 leaves it. Once a drag has started,
                // any movement counts.
                if (m_moved || Math.Abs(dX) > 7 || Math.Abs(dY) > 7)
                {
                    if (dX != 0 || dY != 0)
                    {
                        this.Location = new Point(this.Left + dX, this.Top + dY);
                        m_moved = true;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the right and bottom edges with the working area's Width and Height. For a
        /// 240-wide area and a 100-wide form, X 200 becomes 140, and an X below the area's Left
        /// becomes Left. The position is written to Config even when it is unchanged, but Config
        /// ignores equal values, so only a real move starts its auto-save.
        /// </summary>
        private void FixLocation(Point value)
        {
            //окошко не может выйти за пределы десктопа
            if (value.X + this.Width > Screen.PrimaryScreen.WorkingArea.Width)
                value.X = Screen.PrimaryScreen.WorkingArea.Width - this.Width;
            if (value.X < Screen.PrimaryScreen.WorkingArea.Left)
                value.X = Screen.PrimaryScreen.WorkingArea.Left;
            if (value.Y + this.Height > Screen.PrimaryScreen.WorkingArea.Height)
                value.Y = Screen.PrimaryScreen.WorkingArea.Height - this.Height;
            if (value.Y < Screen.PrimaryScreen.WorkingArea.Top)
                value.Y = Screen.PrimaryScreen.WorkingArea.Top;

            if (value != base.Location)
                base.Location = value;

            Config.GeneralFormPosition = this.Location;
        }

        /// <summary>
        /// Uses logoFileName from beside the executing assembly if it exists, otherwise the
        /// embedded defaultLogo; any error while loading the file is logged and the default is
        /// used. The bitmap that is not shown is disposed. The form is then resized to the image,
        /// which runs FixLocation through the hiding Width and Height setters.
        /// </summary>
        private void LoadLogo(string logoFileName, Bitmap defaultLogo)
        {
            if (string.IsNullOrEmpty(logoFileName))
                throw new ArgumentException("Имя файла лого должно быть.");

            bool loadDefault = true;
            Image previousLogo = Logo.Image;
            try
            {
                string exeFileName = Assembly.GetExecutingAssembly().Location;
                string path = Path.GetDirectoryName(exeFileName);

                string fileName = Path.Combine(path, logoFileName);

                if (System.IO.File.Exists(fileName))
                {
                    Logo.Image = new Bitmap(fileName);
                    loadDefault = false;
                }
            }
            catch (Exception ex)
            {
                Log.Add(ex);
            }

            if (loadDefault)
            {
                Logo.Image = defaultLogo;
            }
            else
            {
                defaultLogo.Dispose();
            }

            // прежнее лого освобождается, чтобы при смене состояний не копились старые изображения
            if (previousLogo != null)
                previousLogo.Dispose();

            if (Logo.Image != null)
            {
                this.Width = Logo.Image.Width;
                this.Height = Logo.Image.Height;
            }
        }

        public void LoadDefaultLogo()
        {
            LoadLogo("Logo.bmp", Properties.Resources.Logo);
        }

        public void LoadOfflineLogo()
        {
            LoadLogo("LogoOffline.bmp", Properties.Resources.LogoOffline);
        }

        public void LoadServerIsDeadLogo()
        {
            LoadLogo("LogoServerProblem.bmp", Properties.Resources.LogoServerProblem);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds one PictureBox that fills a borderless, topmost 100 by 67 form with manual
        /// placement, and wires the box's mouse events to the drag and click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.Logo = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            //
            // Logo
            //
            this.Logo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Logo.Location = new System.Drawing.Point(0, 0);
            this.Logo.Name = "Logo";
            this.Logo.Size = new System.Drawing.Size(100, 67);
            this.Logo.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Logo_MouseMove);
            this.Logo.Click += new System.EventHandler(this.Logo_Click);
            this.Logo.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Logo_MouseDown);
            //
            // GeneralForm
            //
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(100, 67);
            this.ControlBox = false;
            this.Controls.Add(this.Logo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MinimizeBox = false;
            this.Name = "GeneralForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "GeneralForm";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        private PictureBox Logo;
    }
}
