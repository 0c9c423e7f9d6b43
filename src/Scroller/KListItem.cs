using System;
using System.Drawing;

namespace Scroller
{
    /// <summary>
    /// Элемент списка <c>KListControl</c>: текст и связанное с ним значение.
    /// </summary>
    public class KListItem
    {
        protected KListControl m_parent;
        protected string m_text;
        protected StringFormat m_stringFormat;
        private object m_value;

        public KListItem(KListControl parent, string text, object value)
        {
            m_parent = parent;
            m_text = text;
            m_value = value;
            m_stringFormat = new StringFormat();
            m_stringFormat.LineAlignment = StringAlignment.Center;
        }

        /// <summary>
        /// Значение, связанное с элементом.
        /// </summary>
        public object Value
        {
            get { return m_value; }
        }

        /// <summary>
        /// Высота текста элемента, уложенного в ширину <paramref name="boundsWidth"/>.
        /// </summary>
        public virtual int CalculateBoundsHeight(float boundsWidth)
        {
            // MeasureString needs a Graphics. A 1x1 bitmap gives one without a window, and both
            // are disposed on every call.
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Null text is measured as empty, and the width is truncated to whole pixels
                // before wrapping.
                SizeF size = g.MeasureString(m_text ?? String.Empty, m_parent.Font, (int)boundsWidth, m_stringFormat);
                // The height rounds up and adds 2, so a measured 15.2 gives 18.
                return (int)Math.Ceiling(size.Height) + 2;
            }
        }

        public virtual void Render(Graphics g, Rectangle bounds)
        {
            // The background comes first, so the text drawn next lies over it.
            MarkSelectedNode(g, bounds);
            if (!string.IsNullOrEmpty(m_text))
            {
                using (Brush brush = new SolidBrush(m_parent.ForeColor))
                {
                    // The text is inset 4 pixels from each side, and LineAlignment centres it
                    // vertically.
                    g.DrawString(m_text, m_parent.Font, brush, new Rectangle(bounds.X + 4, bounds.Y, bounds.Width - 8, bounds.Height), m_stringFormat);
                }
            }
        }

        /// <summary>
        /// Закрашивает фон выбранного элемента и рисует разделитель под элементом.
        /// </summary>
        protected void MarkSelectedNode(Graphics g, Rectangle bounds)
        {
            if (m_parent.SelectedItem == this)
            {
                using (Brush brush = new SolidBrush(Color.DarkGreen))
                {
                    g.FillRectangle(brush, bounds);
                }
            }
            using (Pen pen = new Pen(Color.Green))
            {
                // The separator sits on the last row inside bounds and is drawn for every item,
                // selected or not.
                g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
            }
        }
    }
}
