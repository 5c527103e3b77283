/*
 * A borderless settings dialog that shows two folder paths held by SystemInfo.Instance and lets
 * the user pick new ones. On load it centres itself over MainForm.Instance and takes its
 * background colour. Its custom buttons share four mouse handlers: a press marks a button
 * Selected, hover highlights it, and the release runs the action chosen by the button's Name.
 * Dragging on the form's own surface moves it by the offset stored on mouse down, and OnPaint
 * draws the outer frame and frames around the borderless path boxes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Bramenia
{
    public partial class SettingForm : Form
    {
        // 窗口移动偏移量
        private Point ptForm;

        #region 公共方法

        public SettingForm()
        {
            InitializeComponent();

        }
        #endregion

        #region 私有控件方法

        /// <summary>
        /// Centres with integer division: a main window at (100,100) sized 1000x600 and this
        /// 500x205 form give (350, 297).
        /// </summary>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            //设置弹框位置，并设置背景色
            Location = new Point(MainForm.Instance.Location.X + (MainForm.Instance.Size.Width - Size.Width) / 2,
                MainForm.Instance.Location.Y + (MainForm.Instance.Size.Height - Size.Height) / 2);

            BackColor = MainForm.Instance.BackColor;
        }

        /// <summary>
        /// Hover highlights a button unless it is Selected, so a press in progress keeps its
        /// pressed look when the cursor comes back over it.
        /// </summary>
        private void button_MouseEnter(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            b.Cursor = Cursors.Hand;//鼠标样式

            if (b.MyMode != MyButton.Mode.Selected)
            {
                b.MyMode = MyButton.Mode.HighLight;
            }

        }

        /// <summary>
        /// Leaving restores Normal but keeps Selected, so MouseUp still decides the outcome of a
        /// press.
        /// </summary>
        private void button_MouseLeave(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            b.Cursor = Cursors.Arrow;

            if (b.MyMode != MyButton.Mode.Selected)
            {
                b.MyMode = MyButton.Mode.Normal;
            }
        }

        /// <summary>
        /// Acts only if the release point, converted to the button's client coordinates, lies
        /// within its size; the bound is inclusive, so a 65x30 button accepts (65,30). The case is
        /// chosen by the Name set in the designer, so renaming a button there detaches it from its
        /// action.
        /// </summary>
        private void button_MouseUp(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            //从屏幕到控件
            Point p = b.PointToClient(Control.MousePosition);

            //判断是否在控件范围内
            if (p.X >= 0 && p.Y >= 0 && p.X <= b.Size.Width && p.Y <= b.Size.Height)
            {
                //按键功能判断
                switch (b.Name)
                {
                    // The look is reset before the modal dialog opens, so the button does not stay
                    // drawn as pressed behind it.
                    case "Image":
                        b.MyMode = MyButton.Mode.Normal;
                        FolderBrowserDialog fbdImage = new FolderBrowserDialog();
                        
                        // Only OK changes the stored path and the text box; cancelling keeps both,
                        // and the dialog is disposed either way.
                        if (fbdImage.ShowDialog() == DialogResult.OK)
                        {
                            SystemInfo.Instance.ImagePath = fbdImage.SelectedPath;
                            tbImagePath.Text = SystemInfo.Instance.ImagePath;
                        }
                        fbdImage.Dispose();
                        break;
                    case "Download":
                        b.MyMode = MyButton.Mode.Normal;
                        FolderBrowserDialog fbdDownload = new FolderBrowserDialog();

                        if (fbdDownload.ShowDialog() == DialogResult.OK)
                        {
                            SystemInfo.Instance.DownloadPath = fbdDownload.SelectedPath;
                            tbDownloadPath.Text = SystemInfo.Instance.DownloadPath;
                        }
                        fbdDownload.Dispose();
                        break;
                    case "X":
                        b.MyMode = MyButton.Mode.Normal;
                        Close();
                        break;
                    default:
                        b.MyMode = MyButton.Mode.Normal;
                        break;
                }
            }
            else
            {
                // Released outside: the press is cancelled and the button looks normal again.
                b.MyMode = MyButton.Mode.Normal;
            }
        }

        /// <summary>
        /// Selected is left alone by the enter and leave handlers until MouseUp resets it.
        /// </summary>
        private void button_MouseDown(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            b.MyMode = MyButton.Mode.Selected;
        }

        /// <summary>
        /// Stores the press point in client coordinates; form_MouseMove subtracts it so that point
        /// stays under the cursor.
        /// </summary>
        private void form_MouseDown(object sender, MouseEventArgs e)
        {
            ptForm.X = e.X;
            ptForm.Y = e.Y;
        }

        private void form_MouseMove(object sender, MouseEventArgs e)
        {
            //判断是否拖动
            if (e.Button == MouseButtons.Left)
            {
                Point p = Control.MousePosition;//获取鼠标坐标
                // A press at (30,12) with the cursor now at screen (530,312) puts the form's
                // top-left at (500,300).
                p.Offset(-ptForm.X, -ptForm.Y);
                Location = p;
            }
        }

        /// <summary>
        /// The path boxes have no border of their own, so the frames drawn here stand in for one.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Pen pp = new Pen(Color.FromArgb(68, 144, 177), 2);
            Point[] p = new System.Drawing.Point[5] { new Point(0, 0), new Point(0, this.Height), new Point(this.Width, this.Height),
                                              new Point(this.Width, 0), new Point(0, 0) };
            pevent.Graphics.DrawLines(pp, p);
            pp.Dispose();

            pp = new Pen(Color.FromArgb(228, 228, 228), 1);
            // The box grown by 2 pixels left and right and 5 top and bottom: a 20-pixel-high box
            // gets a 30-pixel frame starting 5 pixels above it, the same top and height as the
            // browse button beside it.
            Rectangle rectangle = new Rectangle(tbImagePath.Location.X - 2, tbImagePath.Location.Y - 5, tbImagePath.Size.Width + 4, tbImagePath.Size.Height + 10);
            pevent.Graphics.DrawRectangle(pp, rectangle);

            rectangle = new Rectangle(tbDownloadPath.Location.X - 2, tbDownloadPath.Location.Y - 5, tbDownloadPath.Size.Width + 4, tbDownloadPath.Size.Height + 10);
            pevent.Graphics.DrawRectangle(pp, rectangle);
            pp.Dispose();
        }
        #endregion
    }
}
