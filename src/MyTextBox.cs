using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    /// <summary>
    /// 带水印的文本框：为空时显示灰色的WaterText，Text仍为空
    /// </summary>
    class MyTextBox : TextBox
    {
        private String strWaterText = "";

        public String WaterText
        {
            get { return strWaterText; }
            set
            {
                strWaterText = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The box paints itself first; while it is empty the water text is drawn over it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == 0x000F && Text.Length == 0)//WM_PAINT
            {
                using (Graphics g = CreateGraphics())
                {
                    TextRenderer.DrawText(g, strWaterText, Font, ClientRectangle, Color.Gray, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }
}
