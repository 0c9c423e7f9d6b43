using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Message = ZALTANO.DriversWorkSpace.Exchange.Message;

namespace ZALTANO.DriversWorkSpace
{
	/// <summary>
	/// Окно выбора SMS сообщения для получателя выбранной точки маршрута.
	/// </summary>
	public class SMSForm
		: Form
	{
		#region Поля
		private IContainer components = null;
		#endregion

		#region Конструкторы
		/// <summary>
		/// Конструктор класса <c>SMSForm</c>.
		/// </summary>
		public SMSForm()
		{
			InitializeComponent();
			UpdateMessagesList();
		}
		#endregion

		#region Свойства
		/// <summary>
		/// Список SMS сообщений.
		/// </summary>
		public Scroller.KListControl Messages
		{
			get { return this.MessagesList; }
		}
		#endregion

		#region Методы
		/// <summary>
		/// Заполняет список SMS сообщениями из настроек.
		/// </summary>
		public void UpdateMessagesList()
		{
			MessagesList.Clear();
			foreach (Message message in Config.SMSMessages)
			{
				MessagesList.AddItem(message.Text, message);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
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
		private Button SendButton;
		private Button CloseButton;

		private void InitializeComponent()
		{
			MessagesList = new Scroller.KListControl();
			ScrollUp = new Button();
			ScrollDown = new Button();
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
			SendButton.TabIndex = 3;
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
			CloseButton.TabIndex = 4;
			CloseButton.Text = "Закрыть";
			// 
			// SMSForm
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.Black;
			ClientSize = new Size(800, 320);
			ControlBox = false;
			Controls.Add(MessagesList);
			Controls.Add(ScrollUp);
			Controls.Add(ScrollDown);
			Controls.Add(SendButton);
			Controls.Add(CloseButton);
			ForeColor = Color.Lime;
			FormBorderStyle = FormBorderStyle.None;
			Location = new Point(0, 0);
			MinimizeBox = false;
			Name = "SMSForm";
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			WindowState = FormWindowState.Maximized;
			ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
