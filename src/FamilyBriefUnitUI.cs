/*
 * Builds and lays out one tile: a panel holding a picture, a waiting control in the same spot, and
 * a row under the picture with the name label, the eye icon and the eye-value label from left to
 * right. CalculateGeometryInformation turns the tile size and edge spacing into child sizes.
 * RefreshAllUnitLocation applies those sizes, loads the picture from its path and shows or hides
 * every child according to IsActive; RefreshUI runs the two in that order. When the picture cannot
 * be loaded, the waiting control is shown in its place together with the path to watch. Paint
 * handlers draw a round logo on the picture and, on active tiles, a frame and a separator line.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    class FamilyBriefUnitUI
    {
        #region 自维护数据

        #region 可维护变量
        private Point ptLocation = new Point(0, 0);
        private int nHeight = 231;
        private int nWidth = 200;
        /// <summary>
        /// Share of the inner height given to the picture; the name row gets the rest, less one
        /// pixel.
        /// </summary>
        private float fProportion = 0.83f;
        /// <summary>
        /// Share of the picture width given to the name label; the eye icon and the eye value split
        /// the rest.
        /// </summary>
        private float fNameEyeProportion = 0.6f;
        /// <summary>
        /// Starting value only, because the constructor recomputes it through
        /// CalculateGeometryInformation.
        /// </summary>
        private int nPicWidth = 196;
        private int nEyeWidth = 16;
        private Font fontFamilyName = new Font("微软雅黑", 14, FontStyle.Regular);
        private string strFirmLogo = "";
        private string strPicPath = "";
        #endregion

        #region 属性
        /// <summary>
        /// Write-only; sets the name label's offset and redraws the label at once.
        /// </summary>
        public float NameOffsetX
        {
            set
            {
                lbFamilyName.OffsetX = value;
                lbFamilyName.RefreshAll();
            }
        }
        /// <summary>
        /// Write-only; passes the owning grid to the panel and to every child.
        /// </summary>
        public FamilyBriefUI Father
        {
            set
            {
                pl.Father = value;
                pbPic.Father = value;
                pbPicWait.Father = value;
                lbFamilyName.Father = value;
                pbEye.Father = value;
                lbEye.Father = value;
            }
        }
        public bool IsActive
        {
            get { return bIsActive; }
            set { bIsActive = value; }
        }
        public string FirmLogo
        {
            set
            {
                strFirmLogo = value;
            }
        }
        /// <summary>
        /// Only the picture, the name label and the panel receive the handler; the eye icon and the
        /// eye value do not report moves.
        /// </summary>
        public MouseEventHandler MouseMove
        {
            set
            {
                pbPic.MouseMove += value;
                lbFamilyName.MouseMove += value;
                pl.MouseMove += value;
            }
        }
        /// <summary>
        /// Read by pl_Paint; setting it does not redraw, so callers follow it with Invalidate.
        /// </summary>
        public bool IsShowBorder
        {
            get { return bIsShowBorder; }
            set { bIsShowBorder = value; }
        }
        public void Invalidate()
        {
            pl.Invalidate();
            pbPic.Invalidate();
        }
        /// <summary>
        /// Read from the panel and copied to each child, so a mouse event from any child can be
        /// matched to its tile.
        /// </summary>
        public int Index
        {
            get { return pl.Index; }
            set
            {
                pl.Index = value;
                pbPic.MyIndex = value;
                pbPicWait.Index = value;
                lbFamilyName.Index = value;
                pbEye.MyIndex = value;
                lbEye.Index = value;
            }
        }
        public bool Visible
        {
            get { return pl.Visible; }
            set { pl.Visible = value; }
        }
        /// <summary>
        /// Moves the inner origin at once; child sizes follow only after the next RefreshUI.
        /// </summary>
        public int EdgeSpacing
        {
            get { return nEdgeSpacing; }
            set
            {
                nEdgeSpacing = value;
                ptInLoc = new Point(nEdgeSpacing, nEdgeSpacing);
            }
        }
        /// <summary>
        /// Only stores the point, since the panel is placed from it just once, in the constructor.
        /// </summary>
        public Point Location
        {
            get { return ptLocation; }
            set { ptLocation = value; }
        }
        /// <summary>
        /// Recomputes child sizes; controls move and resize on the next RefreshUI.
        /// </summary>
        public Size SizeUI
        {
            get { return new Size(nWidth, nHeight); }
            set
            {
                nWidth = value.Width;
                nHeight = value.Height;
                CalculateGeometryInformation();
            }
        }
        public Font FamilyNameFont
        {
            get
            {
                return fontFamilyName;
            }
            set
            {
                fontFamilyName = value;
                lbFamilyName.Font = fontFamilyName;
                lbEye.Font = fontFamilyName;
            }
        }
        public string PicturePath
        {
            set
            {
                strPicPath = value;
            }
        }
        public string FamilyName
        {
            get { return lbFamilyName.MyText; }
            set { lbFamilyName.MyText = value; }
        }
        public string EyeValue
        {
            get { return lbEye.MyText; }
            set { lbEye.MyText = value; }
        }
        public MyLabel.Mode TextAlign
        {
            set { lbFamilyName.MyMode = value; }
        }
        /// <summary>
        /// Adds the handler to the Click events of the picture, the name label and the panel rather
        /// than replacing an earlier one.
        /// </summary>
        public EventHandler DoubleClick
        {
            set
            {
                pbPic.Click += value;
                lbFamilyName.Click += value;
                pl.Click += value;
            }
        }
        #endregion

        #region 控件层次关系
        MyPanel pl;
        MyPictureBox pbPic;
        /// <summary>
        /// Sits on the same rectangle as pbPic and is shown in its place when a picture load fails.
        /// </summary>
        WaitingUI pbPicWait;
        MyLabel lbFamilyName;
        MyPictureBox pbEye;
        MyLabel lbEye;
        #endregion

        #region 控件布局-Geometry
        /// <summary>
        /// Gap between the panel edge and the children on every side; ptInLoc is the matching inner
        /// origin.
        /// </summary>
        private int nEdgeSpacing;//间边数据-基于自身
        private Point ptInLoc;
        //PicutreBox
        private int nPicHeight;//间边除去FmailyName以后的垂直方向高度
        //Label
        private int nFamilyNameHeight;//间边需求的家庭名称高度
        private int nFamilyNameWidth;//间边需求的家庭名称宽度
        private int nEyeValueWidth;//间边需求的家庭源名称宽度
        #endregion

        /// <summary>
        /// Inactive tiles are hidden by RefreshAllUnitLocation and draw nothing in pl_Paint.
        /// </summary>
        private bool bIsActive;
        private bool bIsShowBorder;

        #endregion

        #region 自维护方法-构造函数
        /// <summary>
        /// 构造函数-6
        /// 基于自身树状结构同时允许作为构件预览图释放至3-4列的司空见惯的树状布局设计，一般放置于面板并作为构件库主窗口UI控件阅览。
        /// </summary>
        /// <param name="fatherC">父控件Controls属性，直接作为容器使用</param>
        /// <param name="ptLoc">自身坐标位置</param>
        /// <param name="size">自身尺寸</param>
        /// <param name="nES">间边设置</param>
        public FamilyBriefUnitUI(Control.ControlCollection fatherC, Point ptLoc, Size size, int nES)
        {
            //自变量赋值-布局
            ptLocation = ptLoc;
            // Geometry is computed before any child is created, because the children are sized
            // from it.
            nEdgeSpacing = nES;
            ptInLoc = new Point(nEdgeSpacing, nEdgeSpacing);
            nWidth = size.Width;
            nHeight = size.Height;

            //计算分组UI布局几何信息
            CalculateGeometryInformation();

            //构建具体控件
            pbPic = new MyPictureBox();
            pbPic.MyStyle = MyPictureBox.Style.Static;
            pbPic.Location = ptInLoc;
            pbPic.Size = new Size(nPicWidth, nPicHeight);
            pbPic.SizeMode = PictureBoxSizeMode.Zoom;
            pbPic.BorderStyle = BorderStyle.None;
            pbPic.BackColor = Color.FromArgb(255, 255, 255);
            pbPic.MouseEnter += all_MouseEnter;
            // Both picture controls draw the round logo through the same handler.
            pbPic.Paint += pbPic_Paint;

            pbPicWait = new WaitingUI();
            pbPicWait.Location = ptInLoc;
            pbPicWait.Size = new Size(nPicWidth, nPicHeight);
            pbPicWait.SizeMode = PictureBoxSizeMode.Zoom;
            pbPicWait.BorderStyle = BorderStyle.None;
            pbPicWait.MouseEnter += all_MouseEnter;
            pbPicWait.Paint += pbPic_Paint;
            pbPicWait.BackColor = Color.FromArgb(255, 255, 255);
            pbPicWait.MyMode = WaitingUI.Mode.Circle;
            pbPicWait.Visible = false;
            pbPicWait.UI = this;
            // Started here but kept hidden until a picture load fails.
            pbPicWait.Start();

            lbFamilyName = new MyLabel();
            // Here the name row starts right below the picture; RefreshAllUnitLocation later moves
            // it one pixel lower, leaving room for the separator line.
            lbFamilyName.Location = new Point(ptInLoc.X, ptInLoc.Y + nPicHeight);
            lbFamilyName.Font = fontFamilyName;
            lbFamilyName.ForeColor = Color.FromArgb(51, 51, 51);
            lbFamilyName.BackColor = Color.FromArgb(245, 245, 245);
            lbFamilyName.Size = new Size(nFamilyNameWidth, nFamilyNameHeight);
            lbFamilyName.MyMode = MyLabel.Mode.Left;
            lbFamilyName.BorderStyle = BorderStyle.None;
            lbFamilyName.MouseEnter += all_MouseEnter;

            pbEye = new MyPictureBox();
            pbEye.MyStyle = MyPictureBox.Style.Static;
            // The eye icon follows the name label and the eye value follows the icon, so their
            // three widths add up to the picture width.
            pbEye.Location = new Point(lbFamilyName.Location.X + lbFamilyName.Size.Width, lbFamilyName.Location.Y);
            pbEye.Size = new Size(nEyeWidth, nFamilyNameHeight);
            pbEye.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pbEye.BackColor = Color.FromArgb(245, 245, 245);
            pbEye.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "li_y.png");
            pbEye.BorderStyle = BorderStyle.None;
            pbEye.MouseEnter += all_MouseEnter;

            lbEye = new MyLabel();
            lbEye.Location = new Point(pbEye.Location.X + pbEye.Size.Width, pbEye.Location.Y);
            lbEye.Font = fontFamilyName;
            lbEye.ForeColor = Color.FromArgb(153, 153, 153);
            lbEye.BackColor = Color.FromArgb(245, 245, 245);
            lbEye.Size = new Size(nEyeValueWidth, nFamilyNameHeight);
            lbEye.MyMode = MyLabel.Mode.Middle;
            lbEye.BorderStyle = BorderStyle.None;
            lbEye.MouseEnter += all_MouseEnter;

            pl = new MyPanel();
            pl.Name = "FamilyBriefUnitUI";
            pl.Location = ptLocation;
            pl.BackColor = Color.FromArgb(255, 255, 255);
            pl.BorderStyle = BorderStyle.None;
            pl.Size = new Size(nWidth, nHeight);
            // Only the panel sets the cursor back to the arrow when the mouse leaves.
            pl.MouseEnter += all_MouseEnter;
            pl.MouseLeave += all_MouseLeave;
            pl.Paint += pl_Paint;

            //.Control.ControlCollection & Child Control
            pl.Controls.Add(pbPic);
            pl.Controls.Add(pbPicWait);
            pl.Controls.Add(lbFamilyName);
            pl.Controls.Add(pbEye);
            pl.Controls.Add(lbEye);
            // Hidden until RefreshUI runs with IsActive set.
            pl.Visible = false;

            //先决条件执行方可计算中GeometryInformation
            fatherC.Add(pl);
        }
        /// <summary>
        /// Draws the logo into a 42-pixel circle at (4, 4) in the top-left corner of the picture,
        /// with a 5-pixel ring, and uses the bundled logo when the file is missing. Nothing is
        /// drawn while no logo path is set, and any failure is ignored so that painting continues.
        /// </summary>
        void pbPic_Paint(object sender, PaintEventArgs e)
        {
            if (strFirmLogo.Length != 0)
            {
                try
                {
                    Image image = null;
                    System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
                    if (System.IO.File.Exists(strFirmLogo))
                    {
                        image = Common.GetImageFromFile(strFirmLogo);
                    }
                    else
                    {
                        image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "logo3D.jpg");
                    }
                    Rectangle imageframe = new Rectangle(0, 0, image.Width, image.Height);
                    Rectangle rect = new Rectangle(4, 4, 42, 42);
                    gp.AddArc(rect, 0, 360);//添加圆的路径
                    e.Graphics.SetClip(gp);//设定裁剪区域
                    e.Graphics.DrawImage(image, rect, imageframe, GraphicsUnit.Pixel);
                    using (Pen pen = new Pen(Color.FromArgb(233, 233, 233), 5))
                        e.Graphics.DrawArc(pen, rect, 0, 360);
                    // The image is loaded on every paint, so it is disposed right after drawing.
                    image.Dispose();
                    gp.Dispose();
                }
                catch (Exception exp)
                {
                }
            }
        }
        /// <summary>
        /// Draws only on active tiles. A hovered tile uses the panel's single-line border; any
        /// other tile gets a gray rectangle and a black name. In both cases a gray separator is
        /// drawn just above the name label, inset 3 pixels from each end of the picture width.
        /// </summary>
        void pl_Paint(object sender, PaintEventArgs e)
        {
            //Label
            if (bIsActive)
            {
                //Line1
                Pen penGray = new Pen(Color.FromArgb(228, 228, 228), 1);
                // Width - 1 and Height - 1 keep the right and bottom edges inside the client area.
                Rectangle rect = new Rectangle(0, 0, pl.Size.Width - 1, pl.Size.Height - 1);
                if (bIsShowBorder)
                {
                    pl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                }
                else
                {
                    pl.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    lbFamilyName.ForeColor = Color.FromArgb(0, 0, 0);
                    e.Graphics.DrawRectangle(penGray, rect);
                }
                e.Graphics.DrawLine(penGray, new Point(lbFamilyName.Location.X + 3, lbFamilyName.Location.Y - 1)
                                           , new Point(lbFamilyName.Location.X + pbPic.Size.Width - 3, lbFamilyName.Location.Y - 1));
                penGray.Dispose();
            }
        }
        #endregion

        #region 外界调用方法
        public void RefreshUI()
        {
            CalculateGeometryInformation();
            RefreshAllUnitLocation();
        }
        #endregion

        #region 自维护方法-几何信息

        /// <summary>
        /// 计算几何全局边
        /// </summary>
        private void CalculateGeometryInformation()
        {
            // Children fill the tile less the edge spacing on each side. For 212 by 225 with
            // spacing 1: picture width 210, inner height 223, picture height (int)(0.83 * 223) =
            // 185, name row 223 - 185 - 1 = 37, name width 126, eye value 210 - 126 - 16 = 68.
            nPicWidth = nWidth - 2 * nEdgeSpacing;

            int nCalcH = nHeight - nEdgeSpacing * 2;
            nPicHeight = (int)(fProportion * nCalcH);
            // The pixel taken away is the gap left for the separator line.
            nFamilyNameHeight = nCalcH - nPicHeight - 1;

            nFamilyNameWidth = (int)(nPicWidth * fNameEyeProportion);
            nEyeValueWidth = nPicWidth - nFamilyNameWidth - nEyeWidth;
        }
        /// <summary>
        /// Reloads only the picture. If the load throws or returns null, the waiting control takes
        /// its place with CheckPath set to the path; on success CheckPath is cleared. When called
        /// off the UI thread, the method runs itself again through the main form.
        /// </summary>
        public void RefreshPic()
        {
            //[安全机制]
            //当Control位于不同的线程中，为了线程安全而不是直接调用Control而是调用Control.Invoke
            if (pl.InvokeRequired)
            {
                DelegateRefresh dr = new DelegateRefresh();
                dr.mainThread = new DelegateRefresh.refreshDelegate(RefreshPic);
                MainForm.Instance.Invoke(dr.mainThread);
                return;
            }
            //在此处更新图片数据是因为重绘事件显示频道占用了资源
            try
            {
                // The old image is disposed before it is replaced.
                if (pbPic.Image != null) pbPic.Image.Dispose();
                pbPic.Image = Common.GetImageFromFile(strPicPath);
                if (pbPic.Image == null)
                {
                    throw new Exception();
                }
                pbPic.Visible = true;
                pbPicWait.Visible = false;
                pbPicWait.CheckPath = "";
            }
            catch (Exception exp)
            {
                //基本图判断机制
                pbPic.Visible = false;
                pbPicWait.Visible = true;
                pbPicWait.CheckPath = strPicPath;
            }
        }
        /// <summary>
        /// Applies the computed geometry to every child and shows the children only on active
        /// tiles. An active tile reloads its picture each time, turning white on success and light
        /// gray with the waiting control on failure. An inactive tile hides everything, including
        /// the waiting control, and clears its CheckPath.
        /// </summary>
        private void RefreshAllUnitLocation()
        {
            pbPic.Location = ptInLoc;
            pbPic.Size = new Size(nPicWidth, nPicHeight);
            pbPic.Visible = bIsActive;
            if(bIsActive)
            {
                try
                {
                    if (pbPic.Image != null) pbPic.Image.Dispose();
                    pbPic.Image = Common.GetImageFromFile(strPicPath);
                    if (pbPic.Image == null)
                    {
                        throw new Exception();
                    }
                    pl.BackColor = Color.FromArgb(255, 255, 255);
                }
                catch (Exception exp)
                {
                    //基本图判断机制
                    pbPic.Visible = false;
                    pbPicWait.Visible = true;
                    pbPicWait.CheckPath = strPicPath;
                    pl.BackColor = Color.FromArgb(245, 245, 245);
                }
            }
            else
            {
                pbPicWait.Visible = false;
                pbPicWait.CheckPath = "";
                pl.BackColor = Color.FromArgb(245, 245, 245);
            }

            // One pixel below the picture, the row where pl_Paint draws the separator.
            lbFamilyName.Location = new Point(ptInLoc.X, ptInLoc.Y + nPicHeight + 1);
            lbFamilyName.Size = new Size(nFamilyNameWidth, nFamilyNameHeight);
            lbFamilyName.Visible = bIsActive;
            lbFamilyName.RefreshAll();

            pbEye.Location = new Point(lbFamilyName.Location.X + lbFamilyName.Size.Width, lbFamilyName.Location.Y);
            pbEye.Size = new Size(nEyeWidth, nFamilyNameHeight);
            pbEye.Visible = bIsActive;

            lbEye.Location = new Point(pbEye.Location.X + pbEye.Size.Width, pbEye.Location.Y);
            lbEye.Size = new Size(nEyeValueWidth, nFamilyNameHeight);
            lbEye.Visible = bIsActive;
            lbEye.RefreshAll();

            // The panel is resized last and then invalidated, so pl_Paint draws with the new
            // layout.
            pl.Size = new Size(nWidth, nHeight);
            pl.Visible = bIsActive;
            pl.Invalidate();
        }
        #endregion

        #region 自维护方法-控件事件
        /// <summary>
        /// Whichever panel, picture box or label raised the event shows a hand cursor.
        /// </summary>
        void all_MouseEnter(object sender, EventArgs e)
        {
            Panel pl = sender as Panel;
            PictureBox pb = sender as PictureBox;
            Label lb = sender as Label;
            if (pl != null)
            {
                pl.Cursor = Cursors.Hand;
            }
            if (pb != null)
            {
                pb.Cursor = Cursors.Hand;
            }
            if (lb != null)
            {
                lb.Cursor = Cursors.Hand;
            }
        }
        /// <summary>
        /// Resets the tile panel's cursor, whatever the sender.
        /// </summary>
        void all_MouseLeave(object sender, EventArgs e)
        {
            pl.Cursor = Cursors.Arrow;
        }

        #endregion
    }
}
