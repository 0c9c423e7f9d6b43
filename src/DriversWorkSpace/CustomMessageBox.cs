using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALTANO.DriversWorkSpace
{
	/// <summary>
	/// Окно вопроса водителю с кнопками "Да" и "Нет" для сенсорного экрана.
	/// </summary>
	public class CustomMessageBox
		: Form
	{
		#region Конструкторы
		private CustomMessageBox(string text, Bitmap image)
		{
			InitializeComponent();
			QuestionLabel.Text = text;
			if (image != null)
			{
				// Копия: Mono не рисует в PictureBox, стоящем не в начале окна, картинку, загруженную из BMP.
				Picture.Image = new Bitmap(image);
			}
			else
			{
				// Без картинки вопрос занимает всю ширину окна.
				Picture.Visible = false;
				QuestionLabel.Left = 4;
				QuestionLabel.Width = 792;
			}
		}
		#endregion

		#region Методы
		/// <summary>
		/// Задает вопрос водителю.
		/// </summary>
		/// <returns>DialogResult.OK, если водитель ответил "Да", иначе DialogResult.Cancel.</returns>
		public static DialogResult Show(string text)
		{
			return ShowBox(text, null);
		}

		/// <summary>
		/// Задает вопрос водителю с картинкой из любого потока: окно показывается в потоке главного окна.
		/// </summary>
		public static DialogResult ShowDynamic(string text, Bitmap image)
		{
			GeneralForm generalForm = Program.GeneralForm;
			if (generalForm.InvokeRequired)
			{
				return (DialogResult)generalForm.Invoke(new Func<DialogResult>(() => ShowBox(text, image)));
			}
			return ShowBox(text, image);
		}

		private static DialogResult ShowBox(string text, Bitmap image)
		{
			using (CustomMessageBox box = new CustomMessageBox(text, image))
			{
				return box.ShowDialog() == DialogResult.OK ? DialogResult.OK : DialogResult.Cancel;
			}
		}

		#region Windows Form Designer generated code

		private PictureBox Picture;
		private Label QuestionLabel;
		private Button YesButton;
		private Button NoButton;

		private void InitializeComponent()
		{
			Picture = new PictureBox();
			QuestionLabel = new Label();
			YesButton = new Button();
			NoButton = new Button();
			SuspendLayout();
			// 
			// Picture
			// 
			Picture.Location = new Point(4, 4);
			Picture.Name = "Picture";
			Picture.Size = new Size(64, 64);
			Picture.SizeMode = PictureBoxSizeMode.CenterImage;
			// 
			// QuestionLabel
			// 
			QuestionLabel.BackColor = Color.Black;
			QuestionLabel.Font = new Font("Tahoma", 24F, FontStyle.Regular);
			QuestionLabel.ForeColor = Color.Lime;
			QuestionLabel.Location = new Point(74, 4);
			QuestionLabel.Name = "QuestionLabel";
			QuestionLabel.Size = new Size(722, 238);
			QuestionLabel.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// YesButton
			// 
			YesButton.BackColor = Color.Black;
			YesButton.DialogResult = DialogResult.OK;
			YesButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			YesButton.ForeColor = Color.Lime;
			YesButton.Location = new Point(230, 250);
			YesButton.Name = "YesButton";
			YesButton.Size = new Size(160, 66);
			YesButton.TabIndex = 0;
			YesButton.Text = "Да";
			// 
			// NoButton
			// 
			NoButton.BackColor = Color.Black;
			NoButton.DialogResult = DialogResult.Cancel;
			NoButton.Font = new Font("Tahoma", 18F, FontStyle.Regular);
			NoButton.ForeColor = Color.Lime;
			NoButton.Location = new Point(410, 250);
			NoButton.Name = "NoButton";
			NoButton.Size = new Size(160, 66);
			NoButton.TabIndex = 1;
			NoButton.Text = "Нет";
			// 
			// CustomMessageBox
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.Black;
			ClientSize = new Size(800, 320);
			ControlBox = false;
			Controls.Add(Picture);
			Controls.Add(QuestionLabel);
			Controls.Add(YesButton);
			Controls.Add(NoButton);
			ForeColor = Color.Lime;
			FormBorderStyle = FormBorderStyle.None;
			Location = new Point(0, 0);
			MinimizeBox = false;
			Name = "CustomMessageBox";
			StartPosition = FormStartPosition.Manual;
			TopMost = true;
			ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
