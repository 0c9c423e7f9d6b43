/*
 * Full-screen topmost form that shows one line of warning text over a dimmed copy of the screen.
 * On the first paint, or after WarningText changes, OnPaint builds a bitmap: it fills it with the
 * back colour, alpha-blends the screen's device context over it, then draws centred text with GDI
 * calls on the bitmap's context. Later paints only copy the invalidated rectangle from that cached
 * bitmap. OnPaintBackground is empty, so the background is not erased before the cached image is
 * drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ZALTANO.DriversWorkSpace
{
	public class WarningForm : System.Windows.Forms.Form
	{
		#region Private Members

		/// <summary>
		/// Field order Left, Top, Right, Bottom matches the native RECT layout that DrawText
		/// receives by reference, so it must not be reordered.
		/// </summary>
		private struct Rect
		{
			public Int32 Left;
			public Int32 Top;
			public Int32 Right;
			public Int32 Bottom;

			public Rect(Rectangle source)
			{
				Left = source.Left;
				Top = source.Top;
				Bottom = source.Bottom;
				Right = source.Right;
			}
		}

		/// <summary>
		/// Passed by value to AlphaBlend; the four bytes must keep this order to match the native
		/// structure.
		/// </summary>
		private struct BLENDFUNCTION
		{

			private Byte BlendOp;
			private Byte BlendFlags;
			private Byte SourceConstantAlpha;
			private Byte AlphaFormat;

			public BLENDFUNCTION(Byte op, Byte flags, Byte alpha, Byte format)
			{
				BlendOp = op;
				BlendFlags = flags;
				SourceConstantAlpha = alpha;
				AlphaFormat = format;
			}
		}
		
		private const int DT_CENTER = 0x00000001;
		private const int DT_VCENTER = 0x00000004;
		private const int DT_SINGLELINE = 0x00000020;
		private const byte AC_SRC_OVER = 0x00;
		private const byte AC_SRC_ALPHA = 0x01;

		private string m_warningText;
		private Bitmap m_cache;

		[DllImport("coredll.dll", CharSet = CharSet.Unicode)]
		private static extern int DrawText(IntPtr hdc, string lpStr, int nCount, ref Rect lpRect, int wFormat);

		[DllImport("coredll.dll")]
		private static extern int SetTextColor(IntPtr hdc, int crColor);

		private const int TRANSPARENT = 0x00000001;
		private const int OPAQUE = 0x00000002;
		[DllImport("coredll.dll")]
		private static extern int SetBkMode(IntPtr hdc, int iBkMode);

		[DllImport("coredll.dll")]
		private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

		[DllImport("coredll.dll")]
		private static extern bool DeleteObject(IntPtr hdc);

		[DllImport("coredll.dll")]
		private static extern bool AlphaBlend(IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int nHeightDest, IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc, BLENDFUNCTION blendFunction);

		[DllImport("coredll.dll")]
		private static extern IntPtr GetDC(IntPtr hWnd);

		[DllImport("coredll.dll")]
		private static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDC);

		#endregion Private Members

		#region Public Properties

		public string WarningText
		{
			// Disposing the cache forces OnPaint to rebuild the image with the new text, and
			// Invalidate schedules that repaint.
			set 
			{ 
				m_warningText = value;

				// в кеше остался старый текст: изображение рисуется заново при следующей отрисовке
				if (m_cache != null)
				{
					m_cache.Dispose();
					m_cache = null;
				}

				Invalidate();
			}

			get { return m_warningText; }
		}

		#endregion Public Properties

		#region Constructors

		/// <summary>
		/// Covers the whole primary screen and stays on top; the 36-point font is what ToHfont
		/// later turns into the GDI font.
		/// </summary>
		public WarningForm()
		{
			SuspendLayout();

			ForeColor = Color.Wheat;
			BackColor = Color.Black;
			Font = new Font("Tahoma", 36, FontStyle.Regular);
			Left = 0;
			Top = 0;
			Width = Screen.PrimaryScreen.Bounds.Width;
			Height = Screen.PrimaryScreen.Bounds.Height;
			TopMost = true;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			WindowState = System.Windows.Forms.FormWindowState.Maximized;

			ResumeLayout();
		}

		#endregion Constructors

		#region Overriden Members

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{

		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if (m_cache == null)
			{
				// рисуется при первом обращении и после смены текста,
				// в остальных случаях используется кешированное изображение
				m_cache = new Bitmap(Width, Height);
				Graphics graphics = Graphics.FromImage(m_cache);
				using (SolidBrush brush = new SolidBrush(BackColor))
					graphics.FillRectangle(brush, ClientRectangle);

				IntPtr hdc = graphics.GetHdc();
				IntPtr windowHdc = IntPtr.Zero;
				try
				{
					// перерисовка всего формы
					windowHdc = GetDC(IntPtr.Zero);
					// GetDC(IntPtr.Zero) returns the screen's context; a constant alpha of 63 out
					// of 255 lays the screen over the black fill at about a quarter of its
					// brightness.
					AlphaBlend(hdc, 0, 0, Width, Height, windowHdc, 0, 0, Width, Height, new BLENDFUNCTION(AC_SRC_OVER, 0, 63, 0));
					
					if (!string.IsNullOrEmpty(WarningText))
					{
						// выделение клиентского прямоугольника 
						Rect aRect = new Rect(ClientRectangle);

						// создание GDI шрифта из шрифта .NET 
						IntPtr hfont = Font.ToHfont();
						try
						{
							SetTextColor(hdc, ConvertColorToWin32(ForeColor));
							SetBkMode(hdc, TRANSPARENT);

							// мы должны использовать SelectObject для вывода текста 
							IntPtr oldFont = SelectObject(hdc, hfont);

							// DT_VCENTER only takes effect together with DT_SINGLELINE, so the
							// text is centred both ways on one line.
							int textFormat = (DT_SINGLELINE | DT_VCENTER | DT_CENTER);

							// Рисование текста
							DrawText(hdc, WarningText, WarningText.Length, ref aRect, textFormat);

							// Восстановление контекста устройства
							SelectObject(hdc, oldFont);
						}
						finally
						{
							// Очистить описание шрифта GDI
							DeleteObject(hfont);
						}
					}
				}
				finally
				{
					// Очистка контекста
					graphics.ReleaseHdc(hdc);
					graphics.Dispose();

					if (windowHdc != IntPtr.Zero)
						ReleaseDC(IntPtr.Zero, windowHdc);
				}
			}

			// если кеширование изображения уже произошло, то просто отображаем его
			// текущим контекстом
			e.Graphics.DrawImage(m_cache, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Builds a COLORREF, e.g. Wheat (R 245, G 222, B 179) becomes 0x00B3DEF5.
		/// </summary>
		private int ConvertColorToWin32(Color color)
		{
			// COLORREF имеет вид 0x00BBGGRR: старший байт (альфа) остаётся нулевым
			int win32 = 0;
			win32 += color.B << 16;
			win32 += color.G << 8;
			win32 += color.R;
			return win32;
		}

		#endregion Overriden Members

		#region Private Methods

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// WarningForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Name = "WarningForm";
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		#endregion Private Methods
	}
}
