using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Message = ZALTANO.DriversWorkSpace.Exchange.Message;

namespace ZALTANO.DriversWorkSpace
{
	/// <summary>
	/// Окно выбора сообщения диспетчеру.
	/// </summary>
	public class MessagesForm
		: Form
	{
		#region Поля
		private IContainer components = null;
		private SettingsForm m_settingsForm = new SettingsForm();
		#endregion

		#region Конструкторы
		/// <summary>
		/// Конструктор класса <c>MessagesForm</c>.
		/// </summary>
		public MessagesForm()
		{
			InitializeComponent();
			UpdateMessagesList();
		}
		#endregion

		/// <summary>
		/// Происходит после сохранения водителем новых настроек.
		/// </summary>
		public event Action SettingsChanged;

		#region Свойства
		/// <summary>
		/// Список сообщений.
		/// </summary>
		public Scroller.KListControl Messages
		{
			get { return this.MessagesList; }
		}
		#endregion

		#region Методы
		/// <summary>
		/// Заполняет список сообщениями из настроек.
		/// </summary>
		public void UpdateMessagesList()
		{
			MessagesList.Clear();
			foreach (Message message in Config.Messages)
			{
				MessagesList.AddItem(message.Text, message);
			}
		}

		/// <summary>
		/// Обновляет данные окна настроек.
		/// </summary>
		/// <param name="updateFromServer">Настройки получены с сервера.</param>
		public void UpdateSettings(bool updateFromServer)
		{
			m_settingsForm.UpdateSettings(updateFromServer);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_settingsForm.Dispose();
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void SettingsButton_Click(object sender, EventArgs e)
		{
			m_settingsForm.UpdateSettings(false);
			if (m_settingsForm.ShowDialog() == DialogResult.OK && SettingsChanged != null)
			{
				SettingsChanged();
			}
		}

		private void MessagesList_SelectedItemChanged(object sender, EventArgs e)
		{
			SendButton.Enabled = MessagesList.SelectedItem != null;
		}

		private void ScrollUp_Click(object sender, EventArgs e)
		{
			MessagesList.ScrollUp();
		}

		private void ScrollDown_Click(object sender, EventArgs e)
		{
			MessagesList.ScrollDown();
		}

		#region Windows Form Designer generated code

		private Scroller.KListControl MessagesList;
		private Button ScrollUp;
		private Button ScrollDown;
		private Button SettingsButton;
		private Button HaulButton;
		private Button SendButton;
		private Button CloseButton;

		private void InitializeComponent()
		{
			MessagesList = new Scroller.KListControl();
			ScrollUp = new Button();
			ScrollDown = new Button();
			SettingsButton = new Button();
			HaulButton = new Button();
			SendButton = new Button();
			CloseButton = new Button();
			SuspendLayout();
			// 
			// MessagesList
			// 
			MessagesList.BackColor = Color.Black;
			MessagesList.Font = new Font("Tahoma", 28F, FontStyle.Regular);
			MessagesList.ForeColor = Color.Lime;
			MessagesList.ItemHeight = 70;
			MessagesList.ItemWidth = 745;
			MessagesList.Layout = Scroller.KListControl.KListLayout.Vertical;
			MessagesList.Location = new Point(3, 3);
			MessagesList.MaxVelocity = 15;
			MessagesList.Name = "MessagesList";
			MessagesList.Size = new Size(745, 242);
			MessagesList.TabIndex = 0;
			MessagesList.SelectedItemChanged += new EventHandler(MessagesList_SelectedItemChanged);
			// 
			// ScrollUp
			// 
			ScrollUp.BackColor = Color.Black;
			ScrollUp.Font = new Font("Tahoma", 28F, FontStyle.Regular);
			ScrollUp.ForeColor = Color.Lime;
			ScrollUp.Location = new Point(754, 0);
			ScrollUp.Name = "ScrollUp";
			ScrollUp.Size = new Size(43, 118);
			ScrollUp.TabIndex = 1;
			ScrollUp.Text = "/\\";
			ScrollUp.Click += new EventHandler(ScrollUp_Click);
			// 
			// ScrollDown
			// 
			ScrollDown.BackColor = Color.Black;
			ScrollDown.Font = new Font("Tahoma", 28F, FontStyle.Regular);
			ScrollDown.ForeColor = Color.Lime;
			ScrollDown.Location = new Point(754, 127);
			ScrollDown.Name = "ScrollDown";
			ScrollDown.Size = new Size(43, 118);
			ScrollDown.TabIndex = 2;
			ScrollDown.Text = "\\/";
			ScrollDown.Click += new EventHandler(ScrollDown_Click);
			// 
			// SettingsButton
			// 
			SettingsButton.BackColor = Color.Black;
			SettingsButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			SettingsButton.ForeColor = Color.Lime;
			SettingsButton.Location = new Point(4, 250);
			SettingsButton.Name = "SettingsButton";
			SettingsButton.Size = new Size(150, 66);
			SettingsButton.TabIndex = 3;
			SettingsButton.Text = "Настройки";
			SettingsButton.Click += new EventHandler(SettingsButton_Click);
			// 
			// HaulButton
			// 
			HaulButton.BackColor = Color.Black;
			HaulButton.DialogResult = DialogResult.Ignore;
			HaulButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			HaulButton.ForeColor = Color.Lime;
			HaulButton.Location = new Point(160, 250);
			HaulButton.Name = "HaulButton";
			HaulButton.Size = new Size(128, 66);
			HaulButton.TabIndex = 4;
			HaulButton.Text = "Рейс";
			// 
			// SendButton
			// 
			SendButton.BackColor = Color.Black;
			SendButton.DialogResult = DialogResult.OK;
			SendButton.Enabled = false;
			SendButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			SendButton.ForeColor = Color.Lime;
			SendButton.Location = new Point(503, 250);
			SendButton.Name = "SendButton";
			SendButton.Size = new Size(160, 66);
			SendButton.TabIndex = 5;
			SendButton.Text = "Отправить";
			// 
			// CloseButton
			// 
			CloseButton.BackColor = Color.Black;
			CloseButton.DialogResult = DialogResult.Cancel;
			CloseButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			CloseButton.ForeColor = Color.Lime;
			CloseButton.Location = new Point(669, 250);
			CloseButton.Name = "CloseButton";
			CloseButton.Size = new Size(128, 66);
			CloseButton.TabIndex = 6;
			CloseButton.Text = "Закрыть";
			// 
			// MessagesForm
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.Black;
			ClientSize = new Size(800, 320);
			ControlBox = false;
			Controls.Add(MessagesList);
			Controls.Add(ScrollUp);
			Controls.Add(ScrollDown);
			Controls.Add(SettingsButton);
			Controls.Add(HaulButton);
			Controls.Add(SendButton);
			Controls.Add(CloseButton);
			ForeColor = Color.Lime;
			FormBorderStyle = FormBorderStyle.None;
			Location = new Point(0, 0);
			MinimizeBox = false;
			Name = "MessagesForm";
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			WindowState = FormWindowState.Maximized;
			ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
