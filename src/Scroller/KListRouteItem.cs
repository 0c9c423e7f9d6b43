/*
 * Draws a route-point list row as three columns (index, text, state) in the parent list's font and
 * foreground colour. Column widths scale with the parent font size, and height measurement
 * reserves room for the index and state columns before measuring the text.
 */
using System;
using System.Drawing;
using ZALTANO.DriversWorkSpace.Exchange;



namespace Scroller
{
   
    internal class KListRouteItem : KListItem
    {

        private int index;
        private СостояниеПосещенияТочкиМаршрутаСопровождения  state;

        public KListRouteItem(KListControl parent, string text, int index, СостояниеПосещенияТочкиМаршрутаСопровождения state, object value)
            : base(parent, text, value)
        {
            
            Index = index;
             State = state;
        }

        #region Public Properties
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        public СостояниеПосещенияТочкиМаршрутаСопровождения State
        {
            get { return state; }
            set { state = value; }
        }

        #endregion

        public override int CalculateBoundsHeight(float boundsWidth)
        {
            // The index column takes two font sizes and the state column one, so the text is
            // measured three font sizes narrower than the row.
            float offsetWidth = m_parent.Font.Size * 3;
            return base.CalculateBoundsHeight(boundsWidth - offsetWidth );             
        }
        
        public override void Render(Graphics g, Rectangle bounds)
        {
            MarkSelectedNode(g, bounds);

            if (!string.IsNullOrEmpty(m_text))
            {
                int indexWidth = (int)(m_parent.Font.Size * 2 );
                int stateWidth = (int)(m_parent.Font.Size );
                DrawText(g, bounds, Index.ToString(), indexWidth, 0);
                // With font size 10 and a 200-pixel parent, the index is 20, the state is 10, the
                // text is 200 - 34 = 166, and the state starts at x offset 186.
                int textWidth = m_parent.Width  - (indexWidth + stateWidth+4);

                DrawText(g, bounds, m_text, textWidth, indexWidth);
                DrawText(g, bounds, State.ToString(), stateWidth, textWidth + indexWidth);
                
             }
        }
        private void DrawText(Graphics g,Rectangle bounds,string text,int textWidth,int xOffset)
        {
            Rectangle textRect = new Rectangle(bounds.X+xOffset, bounds.Y , textWidth, bounds.Height);
            // Moves the cell one pixel right and down and shrinks it by one, keeping text off the
            // row edge.
            textRect.Offset(1, 1);
            textRect.Width -= 1;
            textRect.Height -= 1;
            using (Brush brush = new SolidBrush(m_parent.ForeColor))
            {
                g.DrawString(text, m_parent.Font, brush, textRect, m_stringFormat);

            }
         }
     }
}
