/*
 * Adds a mouse-state border to a PictureBox. Setting MyMode or MyStyle repaints, and OnPaint first
 * lets the base class draw, then, in Dynamic style only, draws a rectangle whose width and colour
 * follow the mode. Normal draws a 1 px outline in the back colour, HighLight a 2 px and Selected a
 * 4 px outline in MyColor, and Disable draws none. MyFont, MyIndex and Father are only stored
 * here.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    /// <summary>
    /// 继承自PictureBox类
    /// 属性新增了“模式MyMode”
    /// 重绘控件，画出与鼠标交互的样子
    /// </summary>
    class MyPictureBox : PictureBox
    {
        #region 枚举、变量定义及默认值
        public enum Mode
        { Normal, HighLight, Selected, Disable }  //控件可以表现的几种与鼠标交互的结果
        public enum Style
        {
            Static, //静态的，仅仅是为了显示图片
            Dynamic     //动态的，图片大小会根据父窗体的变化而变化
        }
        Font font = new Font("微软雅黑", 6, FontStyle.Regular);
        /// <summary>
        /// Border colour for HighLight and Selected, a light grey by default; setting MyColor does
        /// not repaint, so the change shows at the next paint.
        /// </summary>
        Color color = Color.FromArgb(228, 228, 228);
        /// <summary>
        /// Left unset, so the starting mode is Normal, the first enum value.
        /// </summary>
        Mode enMode;     //默认模式
        Style enStyle = Style.Dynamic;      //默认样式
        FamilyBriefUI father;
        int index = -1;
        #endregion
        #region 属性定义及默认值
        public FamilyBriefUI Father
        {
            get { return father; }
            set { father = value; }
        }
        public Font MyFont
        {
            get { return font; }
            set { font = value; }
        }
        public Color MyColor
        {
            get { return color; }
            set { color = value; }
        }
        public Mode MyMode      //默认模式属性，反射出来的值时enMode
        {
            get { return enMode; }
            set
            {
                enMode = value;
                this.Invalidate();      //重绘控件
            }
        }
        public Style MyStyle
        {
            get { return enStyle; }
            set
            {
                enStyle = value;
                this.Invalidate();
            }
        }
        public int MyIndex
        {
            get { return index; }
            set { index = value; }
        }
        #endregion
        #region 重绘事件
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // Static style skips the border, leaving only what the base class painted.
            if (enStyle == Style.Dynamic)
            {
                switch (enMode)     //使用 switch 语句是因为不光是 HighLight， 有可能还有其他模式
                {
                    case Mode.Disable:
                        break;   //此时不做任何处理，使控件显示背景样子
                    case Mode.Normal:
                        Pen penNormal = new Pen(this.BackColor, 1f);
                        // The rectangle runs along the client edges with the pen centred on them,
                        // so part of each stroke falls outside the control; drawing in BackColor
                        // keeps a Normal border from contrasting with the background.
                        pevent.Graphics.DrawRectangle(penNormal, this.ClientRectangle);
                        penNormal.Dispose();
                        break;
                    case Mode.HighLight:
                        Pen penHighLight = new Pen(color, 2);
                        pevent.Graphics.DrawRectangle(penHighLight, this.ClientRectangle);
                        penHighLight.Dispose();
                        break;
                    case Mode.Selected:
                        Pen penSelect = new Pen(color, 4);
                        pevent.Graphics.DrawRectangle(penSelect, this.ClientRectangle);
                        penSelect.Dispose();
                        break;
                }
            }
        }
        #endregion
    }
}
