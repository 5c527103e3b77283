/*
 * Shows a paged picture viewer in one panel: a large view on the left and, on the right, a column
 * of nPicCnt thumbnail slots between an up and a down button. The 1-based nCurShow picks what the
 * large view shows, with -1 meaning the cover image. Slot clicks and button releases change
 * nCurShow and then call RefreshAll. RefreshAll runs CalculateGeometryInformation for the layout,
 * then CalculateIndexData to choose which thumbnails fill the slots, then RefreshUI to load images
 * and set modes and visibility. When the large image cannot be loaded, RefreshUI shows either the
 * attribute table, for the attribute tag, or a WaitingUI spinner that holds a reference back to
 * this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace Bramenia
{
    /// <summary>
    /// The thumbnail list, the middle-image list and the tag list are read in parallel by the same
    /// 1-based position, so the middle image and the tag for thumbnail n sit at index n - 1.
    /// </summary>
    class PictureShowListUI
    {
        #region 变量区
        /// <summary>
        /// 几何信息
        /// </summary>
        private int nEdgeSpace;        // 边界距离
        private int nEdgeSpacePic = 10;        // 图片间的距离
        private int nEdgeSpacePicWithBtn = 2;            // 按钮与图片间的距离
        private int nEdgeSpacePBWithList = 10;   // 图片到列表的宽度
        private Point ptPL;                      // 原点
        private Point ptPBMain;                  // 大图原点
        private Point ptLVA;                     // 属性列表原点
        private Point ptLBA;                     // 属性标签原点
        private Point ptBtnPre;                  // 上翻原点
        private Point ptBtnNext;                 // 下翻原点
        private Point ptFirstPic;                // 首张图原点
        private Size szPL;                       // 大小
        private Size szPBMain;                   // 大图大小
        private Size szLVA;                      // 属性列表大小
        private Size szLBA;                      // 属性标签大小
        private Size szBtnPre;                   // 上翻大小
        private Size szBtnNext;                  // 下翻大小
        private Size szFirstPic;                 // 首张图大小

        /// <summary>
        /// 索引信息
        /// </summary>
        private int nCurShowMin;              // 当前显示的索引最小值
        /// <summary>
        /// nCurShowMin and nCurShowMax bound the 1-based range of thumbnails placed into the slots;
        /// RefreshUI fills slot i with thumbnail nCurShowMin + i while that stays within
        /// nCurShowMax.
        /// </summary>
        private int nCurShowMax;              // 当前显示的索引最大值
        /// <summary>
        /// -1 means the cover image is in the large view; any other value is a 1-based position in
        /// the thumbnail list.
        /// </summary>
        private int nCurShow = -1;              // 当前显示的图
        /// <summary>
        /// This is the slot that gets the Selected look, or -1 for none. Once the window has
        /// scrolled it differs from nCurShow - 1: nCurShow 6 with nCurShowMin 4 gives slot 2.
        /// </summary>
        private int nCurShowIndex = -1;              // 当前显示的图的数组中从零开始的索引值

        /// <summary>
        /// 控件信息
        /// </summary>
        private Panel pl;         // 背景容器
        /// <summary>
        /// The two buttons are told apart in button_MouseUp by their MyText, which is set but never
        /// displayed.
        /// </summary>
        private MyButton btnPre;           // 上翻
        private MyButton btnNext;          // 下翻
        private List<MyPictureBox> listPic;       // 图片显示
        private PictureBox pbMain;         // 大图显示
        private MyLabel lbAttr;          // 属性标签
        private ListView lvAttr;         // 属性列表
        /// <summary>
        /// It covers the same bounds as the large view and is shown in its place while the image
        /// cannot be loaded.
        /// </summary>
        private WaitingUI pbMainWait;      // 等待进度显示

        /// <summary>
        /// 数据信息
        /// </summary>
        private string strPathFirmLogo;     // logo图片路径
        private string strPathCoverImage;   // 封面图片路径
        private List<string> listPathThumbImage;    // 小图
        private List<string> listPathMiddleImage;   // 中图
        /// <summary>
        /// These tags also drive the paging buttons: both are hidden while the list is empty, and
        /// the down button is disabled when nCurShow equals its count.
        /// </summary>
        private List<string> listTagName;           // 标签名
        /// <summary>
        /// These are the rows of the attribute table, which is shown when the current tag is the
        /// attribute tag.
        /// </summary>
        private List<KeyValue> listAttributes;      // 属性列表
        private string strName;             // 标题栏名字
        /// <summary>
        /// This is the number of thumbnail slots. It must be at least 1, because the slot height is
        /// divided by it.
        /// </summary>
        private int nPicCnt;                // 显示几章小图索引

        /// <summary>
        /// 显示信息
        /// </summary>
        private Font ftName = new Font("微软雅黑", 8.0f, FontStyle.Regular);

        #endregion

        #region 属性区
        public string Name
        {
            get { return strName; }
            set { strName = value; }
        }
        public List<KeyValue> Attributes
        {
            get { return listAttributes; }
            set { listAttributes = value; }
        }
        public string CoverImagePath
        {
            get { return strPathCoverImage; }
            set { strPathCoverImage = value; }
        }
        public string FirmLogoPath
        {
            get { return strPathFirmLogo; }
            set { strPathFirmLogo = value; }
        }
        /// <summary>
        /// A replaced list takes effect on the next RefreshAll. The list is indexed without null
        /// checks, so it is expected to be non-null.
        /// </summary>
        public List<string> ThumbImagePathList
        {
            get { return listPathThumbImage; }
            set { listPathThumbImage = value; }
        }
        public List<string> MiddleImagePathList
        {
            get { return listPathMiddleImage; }
            set { listPathMiddleImage = value; }
        }
        public List<string> TagNameList
        {
            get { return listTagName; }
            set { listTagName = value; }
        }
        /// <summary>
        /// This reads or writes nCurShow directly; nothing is recomputed or redrawn until
        /// RefreshAll.
        /// </summary>
        public int CurShowPage
        {
            get { return nCurShow; }
            set { nCurShow = value; }
        }
        /// <summary>
        /// This shows or hides the whole panel together with all of its child controls.
        /// </summary>
        public bool Visible
        {
            get { return pl.Visible; }
            set { pl.Visible = value; }
        }
        #endregion

        #region 方法区
        /// <summary>
        /// Builds every child control into a new panel and adds the panel to fatherC. Nothing is
        /// loaded until RefreshAll is called, and the data lists start empty.
        /// </summary>
        public PictureShowListUI(Control.ControlCollection fatherC, Point ptLoc, Size sz, int nPicCnt)
        {
            // 参数初始化
            this.nPicCnt = nPicCnt;

            // 创建区域
            pl = new Panel();
            pl.Location = ptPL = ptLoc;
            pl.BackColor = Color.FromArgb(245, 245, 245);
            pl.BorderStyle = BorderStyle.None;
            pl.Size = szPL = sz;
            // szPL and nPicCnt must already be set here, because every other point and size is
            // derived from them.
            CalculateGeometryInformation();

            // 创建大图
            pbMain = new PictureBox();
            pbMain.Location = ptPBMain;
            pbMain.Size = szPBMain;
            pbMain.SizeMode = PictureBoxSizeMode.Zoom;
            pbMain.BorderStyle = BorderStyle.None;
            pbMain.BackColor = Color.FromArgb(255, 255, 255);
            // The firm logo is drawn over the large picture on every paint.
            pbMain.Paint += PbMain_Paint;

            // 创建属性列表
            lvAttr = new ListView();
            lvAttr.View = View.Details;
            lvAttr.Location = ptLVA;
            lvAttr.Size = szLVA;
            lvAttr.ForeColor = Color.FromArgb(0, 0, 0);
            lvAttr.BackColor = Color.FromArgb(255, 255, 255);
            lvAttr.Font = new Font("微软雅黑", 10.0f, FontStyle.Regular);
            lvAttr.BorderStyle = BorderStyle.None;
            lvAttr.GridLines = true;            // 显示网格线
            // With OwnerDraw on, cells appear only through LvAttr_DrawSubItem.
            lvAttr.OwnerDraw = true;
            lvAttr.DrawSubItem += LvAttr_DrawSubItem;
            lvAttr.HeaderStyle = ColumnHeaderStyle.None;
            // Column 0 has zero width, so the row number stored as each item's own text stays
            // hidden. Columns 1 and 2 hold an attribute's title and note.
            lvAttr.Columns.Add("1", 0);
            lvAttr.Columns.Add("2");
            lvAttr.Columns.Add("3");

            // 创建属性头
            lbAttr = new MyLabel();
            lbAttr.MyText = "";
            lbAttr.Location = ptLBA;
            lbAttr.Font = new Font("微软雅黑", 10.0f, FontStyle.Regular);
            lbAttr.Size = szLBA;
            lbAttr.ForeColor = Color.FromArgb(0, 0, 0);
            lbAttr.BackColor = Color.FromArgb(255, 255, 255);
            lbAttr.MyMode = MyLabel.Mode.Middle;
            lbAttr.BorderStyle = BorderStyle.None;
            lbAttr.Paint += LbAttr_Paint;

            // 创建等待进度
            pbMainWait = new WaitingUI();
            pbMainWait.Location = ptPBMain;
            pbMainWait.Size = szPBMain;
            pbMainWait.SizeMode = PictureBoxSizeMode.Zoom;
            pbMainWait.BorderStyle = BorderStyle.None;
            pbMainWait.MyMode = WaitingUI.Mode.Circle;
            pbMainWait.Visible = false;
            // This lets the spinner's timer call back into RefreshAll.
            pbMainWait.PSLUI = this;
            pbMainWait.BackColor = Color.FromArgb(255, 255, 255);

            // 创建上翻按钮
            btnPre = new MyButton(150, 30);
            btnPre.MyFont = ftName;
            btnPre.Size = szBtnPre;
            btnPre.Location = ptBtnPre;
            btnPre.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "向上翻.png";
            btnPre.MyText = "上";
            // The text stays hidden, but button_MouseUp still switches on it to tell up from down.
            btnPre.IsTextShow = false;
            btnPre.MouseEnter += button_MouseEnter;
            btnPre.MouseLeave += button_MouseLeave;
            btnPre.MouseMove += button_MouseMove;
            btnPre.MouseUp += button_MouseUp;
            btnPre.MouseDown += button_MouseDown;

            // 创建下翻按钮
            btnNext = new MyButton(150, 30);
            btnNext.MyFont = ftName;
            btnNext.Size = szBtnNext;
            btnNext.Location = ptBtnNext;
            btnNext.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "向下翻.png";
            btnNext.MyText = "下";
            btnNext.IsTextShow = false;
            btnNext.MouseEnter += button_MouseEnter;
            btnNext.MouseLeave += button_MouseLeave;
            btnNext.MouseMove += button_MouseMove;
            btnNext.MouseUp += button_MouseUp;
            btnNext.MouseDown += button_MouseDown;

            // 创建图片
            int nTop = this.ptFirstPic.Y;
            listPic = new List<MyPictureBox>();
            for (int i = 0; i < nPicCnt; i++)
            {
                listPic.Add(new MyPictureBox());
                // Slots are stacked downward from ptFirstPic, each szFirstPic high with an
                // nEdgeSpacePic gap between them. RefreshUI repeats this layout on every refresh.
                listPic[listPic.Count - 1].Location = new Point(ptFirstPic.X, nTop);
                
                // A slot that would reach into the down button and its 2-pixel gap is trimmed. In
                // the 800 x 600 example from CalculateGeometryInformation, the fifth slot starts
                // at 472 and gets 570 - 2 - 472 = 96 pixels instead of 100.
                int nHeightLeft = ptBtnNext.Y - nEdgeSpacePicWithBtn - nTop;

                if(nHeightLeft < szFirstPic.Height)
                    listPic[listPic.Count - 1].Size = new Size(szFirstPic.Width, nHeightLeft);
                else listPic[listPic.Count - 1].Size = szFirstPic;

                listPic[listPic.Count - 1].SizeMode = PictureBoxSizeMode.Zoom;
                listPic[listPic.Count - 1].BorderStyle = BorderStyle.None;
                // MyIndex is the slot number. The thumbnail and tag a slot shows are found at
                // nCurShowMin + MyIndex - 1.
                listPic[listPic.Count - 1].MyIndex = i;
                listPic[listPic.Count - 1].Click += picturebox_Click;
                listPic[listPic.Count - 1].MouseEnter += picturebox_MouseEnter;
                listPic[listPic.Count - 1].MouseLeave += picturebox_MouseLeave;
                listPic[listPic.Count - 1].Paint += PictureShowListUI_Paint;
                listPic[listPic.Count - 1].BackColor = Color.FromArgb(255, 255, 255);
                pl.Controls.Add(listPic[listPic.Count - 1]);
                nTop = nTop + szFirstPic.Height + nEdgeSpacePic;
            }

            // 添加控件
            pl.Controls.Add(lbAttr);
            pl.Controls.Add(lvAttr);
            pl.Controls.Add(pbMain);
            pl.Controls.Add(pbMainWait);
            pl.Controls.Add(btnPre);
            pl.Controls.Add(btnNext);
            
            // 添加父级面板
            fatherC.Add(pl);

            // 创建数据存储区
            this.listPathThumbImage = new List<string>();
            this.listPathMiddleImage = new List<string>();
            this.listTagName = new List<string>();
            listAttributes = new List<KeyValue>();
        }

        /// <summary>
        /// 属性标签面板绘制
        /// </summary>
        private void LbAttr_Paint(object sender, PaintEventArgs e)
        {
            // Traces the label's edge with a closed 2-pixel light-grey outline, repeating the
            // first point at the end.
            Pen pen = new Pen(Color.FromArgb(235, 235, 235), 2.0f);
            Point[] pts = { new Point(0, 0), 
                new Point(0, lbAttr.Size.Height), 
                new Point(lbAttr.Size.Width, lbAttr.Size.Height), 
                new Point(lbAttr.Size.Width, 0), 
                new Point(0, 0) };
            e.Graphics.DrawLines(pen, pts);
        }

        /// <summary>
        /// 属性列表面板绘制
        /// </summary>
        private void LvAttr_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            // Each cell's background, text and focus frame are drawn the standard way.
            e.DrawBackground();
            e.DrawText();
            e.DrawFocusRectangle(e.Bounds);
        }

        /// <summary>
        /// 大图面板绘制
        /// </summary>
        private void PbMain_Paint(object sender, PaintEventArgs e)
        {
            // 是否选择了族
            if (string.IsNullOrEmpty(strPathFirmLogo))
            {
                // With no logo path, nothing is drawn over the picture.
                return;
            }

            // Any failure here, such as an image that cannot be read, is swallowed, and the logo
            // is skipped for this paint.
            try
            {
                // 声明图形路径
                GraphicsPath path = new GraphicsPath();

                // 初始化变量
                Image img = null;

                // 获取Logo地址
                if (File.Exists(this.strPathFirmLogo))
                    img = Common.GetImageFromFile(this.strPathFirmLogo);
                else img = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "logo3D.jpg");

                // 获取绘制大小
                Rectangle rectImage = new Rectangle(0, 0, img.Width, img.Height);
                // The logo, or a bundled fallback when its file is absent, is scaled into a fixed
                // square clipped to a circle. That circle is then stroked with a wide light-grey
                // pen to form a ring.
                Rectangle rectCircle = new Rectangle(28, 10, 74, 74);
                Rectangle rectLogo = new Rectangle(33, 15, 64, 64);
                // A full 360-degree arc makes the path a closed circle that can serve as the clip.
                path.AddArc(rectCircle, 0, 360);

                // 设置裁剪区
                e.Graphics.SetClip(path);

                // 绘制图形
                e.Graphics.DrawImage(img, rectLogo, rectImage, GraphicsUnit.Pixel);

                // 绘制边框
                using (Pen pen = new Pen(Color.FromArgb(233, 233, 233), 11))
                    e.Graphics.DrawArc(pen, rectCircle, 0, 360); // 边框
                img.Dispose();
                path.Dispose();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 翻动面板绘制
        /// </summary>
        private void PictureShowListUI_Paint(object sender, PaintEventArgs e)
        {
            MyPictureBox pbCur = sender as MyPictureBox;
            if (pbCur == null)
            {
                return;
            }

            // 如果存在标签名字则绘制上去
            if (nCurShowMin + pbCur.MyIndex - 1 >= listTagName.Count)
            {
                // A slot whose position lies beyond the tag list draws no badge.
                return;
            }

            // Draws the tag as an orange badge in the slot's top-right corner. The box is the text
            // width plus 4 pixels and ends at the right edge; the text sits 2 pixels in from the
            // box's left side and 4 pixels from the top.
            try
            {
                // An empty tag draws no badge either.
                if (listTagName[nCurShowMin + pbCur.MyIndex - 1] == "")
                {
                    return;
                }

                // 获得字符串大小
                SizeF strSize = TextRenderer.MeasureText(listTagName[nCurShowMin + pbCur.MyIndex - 1], ftName);

                // 声明绘制区域
                Rectangle rect = new Rectangle((int)(pbCur.Size.Width - strSize.Width - 4),
                                                2, (int)(4 + strSize.Width), (int)(4 + strSize.Height));

                // 绘制背景色
                e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 144, 0)), rect);

                // 绘制字符串
                e.Graphics.DrawString(listTagName[nCurShowMin + pbCur.MyIndex - 1], ftName, new SolidBrush(Color.FromArgb(255, 255, 255)),
                                        pbCur.Size.Width - strSize.Width - 2, 4);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 刷新视图
        /// </summary>
        public void RefreshAll()
        {
            // When pl's handle belongs to another thread, the method runs itself again through
            // MainForm.Instance.Invoke, which waits for that run. On the UI thread it computes
            // geometry, then the index window, then the controls, because RefreshUI reads both
            // earlier results. Exceptions are swallowed.
            try
            {
                if (this.pl.InvokeRequired)
                {
                    DelegateRefresh del = new DelegateRefresh();
                    del.mainThread = RefreshAll;
                    MainForm.Instance.Invoke(del.mainThread);
                }
                else
                {
                    // 刷新几何信息
                    CalculateGeometryInformation();

                    // 刷新索引数据
                    CalculateIndexData();

                    // 刷新UI
                    RefreshUI();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// 计算几何信息
        /// </summary>
        private void CalculateGeometryInformation()
        {
            // 大图
            ptPBMain = new Point(nEdgeSpace, nEdgeSpace);
            // nEdgeSpace is never assigned, so it is 0. The large view takes the panel width minus
            // the 150-pixel button column and the 10-pixel gap: for an 800 x 600 panel it is 640 x
            // 600 at (0, 0).
            szPBMain = new Size(szPL.Width - 150 - 2 * nEdgeSpace - nEdgeSpacePBWithList, szPL.Height - 2 * nEdgeSpace);
            
            // 属性
            ptLBA = ptPBMain;
            // The attribute label is a 30-pixel strip at the top of the large view, and the list
            // fills the rest: 640 x 30 and 640 x 570 in the example.
            szLBA = new Size(szPBMain.Width, 30);
            ptLVA = new Point(ptLBA.X, ptLBA.Y + 30);
            szLVA = new Size(szPBMain.Width, szPBMain.Height - szLBA.Height);

            // 控制
            ptBtnPre = new Point(ptPBMain.X + szPBMain.Width + nEdgeSpacePBWithList, nEdgeSpace);
            // The up button sits to the right of the large view, at (650, 0) in the example. The
            // down button sits at the bottom of the panel, at (650, 570).
            szBtnPre = new Size(150, 30);
            ptBtnNext = new Point(ptBtnPre.X, szPL.Height - nEdgeSpace - 30);
            szBtnNext = new Size(150, 30);
            // Slot height shares the space between the buttons among nPicCnt slots after nPicCnt -
            // 1 gaps: (570 - 0 - 30 - 4 x 10) / 5 = 100 for five slots, with the first slot
            // starting at y 32. The two 2-pixel button gaps are not in this sum, so the layout
            // loops trim the last slot.
            ptFirstPic = new Point(ptBtnPre.X, ptBtnPre.Y + szBtnPre.Height + nEdgeSpacePicWithBtn);
            szFirstPic = new Size(szBtnPre.Width, (ptBtnNext.Y - ptBtnPre.Y - szBtnPre.Height -
                (nPicCnt - 1) * nEdgeSpacePic) / nPicCnt);
        }

        /// <summary>
        /// 计算数组数据
        /// </summary>
        private void CalculateIndexData()
        {
            // 计算数组索引引，控制nCurShowMin,nCurShowMax两个变量
            // 将nCurShow显示到list的最中间

            if (listPathThumbImage.Count == 0)
            {
                // An empty thumbnail list forces the cover view.
                nCurShow = nCurShowIndex = -1;
            }
            // The cover is shown: no thumbnail is selected.
            if (nCurShow == -1) nCurShowIndex = -1;

            // With more thumbnails than slots, a window of nPicCnt thumbnails is placed so that
            // nCurShow lands near its middle. Near either end of the list, the window is pinned to
            // the start or the end instead.
            if (listPathThumbImage.Count > nPicCnt)
            {
                if (nCurShow != -1)
                {
                    // Example with 5 slots and 10 thumbnails: nCurShow 2 gives 1..5. nCurShow 9
                    // leaves 1 thumbnail after it, fewer than 5 - 2 = 3, so the window is 6..10.
                    // nCurShow 6 gives a minimum of 4, so slots 0..4 show thumbnails 4..8.
                    int nLengthBackHalf = nPicCnt / 2;
                    int nLengthFrontHalf = listPathThumbImage.Count - nCurShow;
                    if (nCurShow - 1 < nLengthBackHalf)
                    {
                        nCurShowMin = 1;
                        nCurShowMax = nPicCnt;
                    }
                    else if (nLengthFrontHalf < nPicCnt - nLengthBackHalf)
                    {
                        nCurShowMax = listPathThumbImage.Count;
                        nCurShowMin = listPathThumbImage.Count - nPicCnt + 1;
                    }
                    else
                    {
                        // In this case nCurShowMax - nCurShowMin equals nPicCnt, one more than the
                        // number of slots. RefreshUI stops after nPicCnt slots, so the extra
                        // position is never loaded.
                        nCurShowMin = nCurShow - nLengthBackHalf;
                        nCurShowMax = nCurShow + (nPicCnt - nLengthBackHalf);
                    }
                    // The selected slot is nCurShow's offset within the window: 6 - 4 = 2 in the
                    // example.
                    nCurShowIndex = nCurShow - nCurShowMin;
                }
                else
                {
                    // While the cover is shown, the window starts at the first thumbnail and no
                    // slot is selected.
                    nCurShowMin = 1;
                    nCurShowMax = nPicCnt;
                }
                
            }
            else
            {
                // With no more thumbnails than slots, every thumbnail gets its own slot, and the
                // selected slot is nCurShow - 1.
                if (nCurShow != -1)
                {
                    nCurShowIndex = nCurShow - 1;
                }
                nCurShowMin = 1;
                nCurShowMax = listPathThumbImage.Count;
            }
        }

        /// <summary>
        /// 刷新UI
        /// </summary> 
        private void RefreshUI()
        {
            // 计算容器
            int index = nCurShowMin - 1;
            // index is the 0-based list position of the next thumbnail to load, starting at the
            // window's first entry.
            int nTop = this.ptFirstPic.Y;
            // With no thumbnails, every slot is hidden and nothing else about it is changed.
            bool bShow = listPathThumbImage.Count != 0;
            for (int i = 0; i < nPicCnt; i++)
            {
                listPic[i].Visible = bShow;
                if (!bShow)
                {
                    continue;
                }

                listPic[i].Location = new Point(ptFirstPic.X, nTop);

                // This repeats the constructor's trimming, because the geometry may have changed
                // since then.
                int nHeightLeft = ptBtnNext.Y - nEdgeSpacePicWithBtn - nTop;
                if (nHeightLeft < szFirstPic.Height)
                    listPic[i].Size = new Size(szFirstPic.Width, nHeightLeft);
                else listPic[i].Size = szFirstPic;

                if (nCurShowIndex == i)
                    this.listPic[i].MyMode = MyPictureBox.Mode.Selected;
                else this.listPic[i].MyMode = MyPictureBox.Mode.Normal;

                // Slots past nCurShowMax are hidden and cleared, so stale images from a longer
                // list are not kept; the image they showed is released.
                Image imgOld = listPic[i].Image;
                // A thumbnail is loaded while the next 1-based position is within the window, and
                // index advances only when a load happens.
                if (index + 1 <= nCurShowMax)
                {
                    listPic[i].Image = Common.GetImageFromFile(listPathThumbImage[index++]);
                }
                else
                {
                    listPic[i].Image = null;
                    listPic[i].Visible = false;
                }
                // The old image is disposed only after the slot has been given its new one.
                if (imgOld != null) imgOld.Dispose();
                nTop = nTop + szFirstPic.Height + nEdgeSpacePic;
            }

            // 计算大图
            pbMain.Location = ptPBMain;
            pbMain.Size = szPBMain;
            try
            {
                // The cover is loaded when nCurShow is -1; otherwise the middle image for nCurShow
                // is loaded. CheckPath is given the same path, so the spinner watches the file
                // being shown.
                Image imgOldMain = pbMain.Image;
                if (nCurShow == -1)
                {
                    pbMainWait.CheckPath = CoverImagePath;
                    pbMain.Image = Common.GetImageFromFile(CoverImagePath);
                }
                else
                {
                    pbMainWait.CheckPath = "";
                    pbMainWait.CheckPath = listPathMiddleImage[nCurShow - 1];
                    pbMain.Image = Common.GetImageFromFile(listPathMiddleImage[nCurShow - 1]);
                }
                if (imgOldMain != null) imgOldMain.Dispose();

                // A null image is turned into an exception. This sends it down the same fallback
                // path as a failed load or an index outside the middle-image list.
                if (pbMain.Image == null)
                {
                    throw new Exception();
                }

                // When an image is present, it is shown, and the spinner and the attribute view
                // are stopped or hidden.
                pbMain.Visible = true;
                pbMainWait.Stop();
                pbMainWait.Visible = false;
                lvAttr.Visible = false;
                lbAttr.Visible = false;
            }
            catch (Exception)
            {
                pbMain.Visible = false;

                // 判断是否是属性图，如果没有就设置成进度条
                if (nCurShow != -1 && listTagName.Count > 0 && listTagName[nCurShow - 1] == "属性图")
                {
                    // The attribute tag needs no image. The spinner is stopped, and the table is
                    // rebuilt from listAttributes between BeginUpdate and EndUpdate.
                    pbMainWait.CheckPath = "";
                    pbMainWait.Stop();
                    pbMainWait.Visible = false;
                    lvAttr.Location = ptLVA;
                    lvAttr.Size = szLVA;
                    lvAttr.BeginUpdate();
                    lvAttr.Items.Clear();
                    // n numbers the rows in the hidden first column.
                    int n = 0;
                    ListViewItem item = null;

                    // 获取最大属性名称和属性值
                    string strTitle = "";
                    string strNote = "";

                    // 列自动大小和列头自动伸缩
                    Graphics g = lvAttr.CreateGraphics();
                    foreach (KeyValue kv in this.listAttributes)
                    {
                        item = lvAttr.Items.Add(n.ToString());
                        item.UseItemStyleForSubItems = false;   // 对于不同的单元格，启用不同的字体
                        // A row whose title and note are both empty keeps a white title cell and
                        // reads as a blank row; every other row gets a grey title cell.
                        if (kv.Title.Length == 0 && kv.Note.Length == 0)
                        {
                            
                            item.SubItems.Add(kv.Title, Color.Black, Color.White,
                            new Font("微软雅黑", 10.0f, FontStyle.Regular));
                        }
                        else
                        {
                            item.SubItems.Add(kv.Title, Color.Black, Color.FromArgb(235, 235, 235),
                            new Font("微软雅黑", 10.0f, FontStyle.Regular));
                        }
                        item.SubItems.Add(kv.Note, Color.Black, Color.White,
                       new Font("微软雅黑", 10.0f, FontStyle.Regular));

                        // Column widths follow the longest text by character count. A text is
                        // measured only when a longer one is met, and the width is padded by 50
                        // pixels.
                        if (kv.Title.Length > strTitle.Length)
                        {
                            strTitle = kv.Title;
                            SizeF sizeTitle = TextRenderer.MeasureText(strTitle,
                                new Font("微软雅黑", 10.0f, FontStyle.Regular));
                            lvAttr.Columns[1].Width = (int)sizeTitle.Width + 50;
                        }
                        if (kv.Note.Length > strNote.Length)
                        {
                            strNote = kv.Note;
                            SizeF sizeNote = TextRenderer.MeasureText(strNote,
                                new Font("微软雅黑", 10.0f, FontStyle.Regular));
                            lvAttr.Columns[2].Width = (int)sizeNote.Width + 50;
                        }

                        n++;
                    }
                    g.Dispose();

                    // 将自适应的高度赋值给编辑框特征列
                    if (lvAttr.Size.Width - lvAttr.Columns[1].Width > lvAttr.Columns[2].Width)
                    {
                        // When the two columns leave spare width, the note column is stretched to
                        // fill it, minus 18 pixels when there are more than 10 attributes.
                        if (listAttributes.Count > 10)
                        {
                            lvAttr.Columns[2].Width = lvAttr.Size.Width - lvAttr.Columns[1].Width - 18;
                        }
                        else
                        {
                            lvAttr.Columns[2].Width = lvAttr.Size.Width - lvAttr.Columns[1].Width;
                        }
                    }
                    
                    lvAttr.EndUpdate();

                    // 刷新属性标签位置
                    lbAttr.MyText = strName;
                    // The label above the table shows Name.
                    lbAttr.Location = ptLBA;
                    lbAttr.Size = szLBA;

                    lvAttr.Visible = true;
                    lbAttr.Visible = true;
                    lbAttr.RefreshAll();
                }
                else
                {
                    // Any other failure shows the spinner on the path being shown. If the
                    // middle-image entry is missing, CheckPath stays empty, which turns off the
                    // spinner's file check.
                    if (nCurShow == -1)
                    {
                        pbMainWait.CheckPath = CoverImagePath;
                    }
                    else
                    {
                        pbMainWait.CheckPath = "";
                        try
                        {
                            pbMainWait.CheckPath = listPathMiddleImage[nCurShow - 1];
                        }
                        catch (Exception)
                        {
                        }
                    }

                    pbMainWait.Start();
                    pbMainWait.Visible = true;
                    lvAttr.Visible = false;
                    lbAttr.Visible = false;
                }
            }

            // 刷新按钮位置
            btnPre.Size = szBtnPre;
            btnPre.Location = ptBtnPre;
            // Up is disabled on the first thumbnail, and down is disabled when nCurShow equals the
            // tag count. Both buttons are hidden while the tag list is empty.
            if (1 == nCurShow) this.btnPre.MyMode = MyButton.Mode.Disable;
            else this.btnPre.MyMode = MyButton.Mode.Normal;
            if (this.listTagName.Count <= 0) btnPre.Visible = false;
            else btnPre.Visible = true;
            
            btnNext.Size = szBtnNext;
            btnNext.Location = ptBtnNext;
            if (this.listTagName.Count == nCurShow)
                this.btnNext.MyMode = MyButton.Mode.Disable;
            else this.btnNext.MyMode = MyButton.Mode.Normal;
            btnNext.Visible = this.btnPre.Visible;
        }

        /// <summary>
        /// 按钮控件绘制
        /// </summary>
        private void button_MouseMove(object sender, MouseEventArgs e)
        {
            MyButton btnCur = (MyButton)sender;
            // The hover highlight and hand cursor apply only to buttons that are neither disabled
            // nor pressed.
            if (btnCur.MyMode != MyButton.Mode.Disable &&
                btnCur.MyMode != MyButton.Mode.Selected)
            {
                btnCur.Cursor = Cursors.Hand;
                btnCur.MyMode = MyButton.Mode.HighLight;
            }
        }
        private void button_MouseEnter(object sender, EventArgs e)
        {
            MyButton btnCur = (MyButton)sender;
            if (btnCur.MyMode != MyButton.Mode.Disable &&
                btnCur.MyMode != MyButton.Mode.Selected)
            {
                btnCur.Cursor = Cursors.Hand;
                btnCur.MyMode = MyButton.Mode.HighLight;
            }


        }
        private void button_MouseLeave(object sender, EventArgs e)
        {
            MyButton btnCur = (MyButton)sender;
            // The cursor always goes back to an arrow. The mode returns to Normal unless the
            // button is disabled or pressed.
            btnCur.Cursor = Cursors.Arrow;
            if (btnCur.MyMode != MyButton.Mode.Disable &&
                btnCur.MyMode != MyButton.Mode.Selected)
            {
                btnCur.MyMode = MyButton.Mode.Normal;
            }
        }
        private void button_MouseUp(object sender, EventArgs e)
        {
            MyButton btnCur = (MyButton)sender;
            if (btnCur.MyMode != MyButton.Mode.Disable)
            {
                // Release ends the pressed look. RefreshAll below then sets the final mode.
                btnCur.MyMode = MyButton.Mode.HighLight;
                Point pt = btnCur.PointToClient(Control.MousePosition);
                // Returns when the pointer is outside the button.
                if (pt.X < 0 || pt.Y < 0 || pt.X > btnCur.Size.Width || pt.Y > btnCur.Size.Height)
                {
                    return;
                }

                // The buttons are identified by their hidden MyText.
                switch (btnCur.MyText)
                {
                    case "上":
                        // From the cover, -1 becomes -2 and is clamped to 1, so up also moves from
                        // the cover to the first thumbnail.
                        --nCurShow;
                        if (nCurShow < 1) nCurShow = 1;
                        break;
                    case "下":
                        // Down from the cover opens the first thumbnail; otherwise it stops at the
                        // last thumbnail. With an empty list, CalculateIndexData puts nCurShow
                        // back to -1.
                        if (nCurShow == -1)
                        {
                            nCurShow = 1;
                        }
                        else
                        {
                            ++nCurShow;
                            if (nCurShow > listPathThumbImage.Count)
                            {
                                nCurShow = listPathThumbImage.Count;
                            }
                        }
                        break;
                }

                RefreshAll();
            }
        }
        private void button_MouseDown(object sender, EventArgs e)
        {
            MyButton btnCur = (MyButton)sender;
            if (btnCur.MyMode != MyButton.Mode.Disable)
            {
                // The pressed look is kept until the button is released.
                btnCur.MyMode = MyButton.Mode.Selected;
            }
        }

        /// <summary>
        /// 图片单击控件绘制函数
        /// </summary>
        private void picturebox_Click(object sender, EventArgs e)
        {
            MyPictureBox pic = (MyPictureBox)sender;
            // MyIndex + nCurShowMin - 1 is the slot's 0-based list position. A click on an empty
            // slot changes nothing but still refreshes.
            if (pic.MyIndex + nCurShowMin - 1 < listPathThumbImage.Count)
            {
                pic.MyMode = MyPictureBox.Mode.HighLight;
                // Example: with nCurShowMin 4, slot 2 selects thumbnail 6.
                this.nCurShow = pic.MyIndex + nCurShowMin;      // 实际显示的是list以外的，
                this.nCurShowIndex = pic.MyIndex;         // pic数组中的序列值，要特别注意这两个的区别
            }
            RefreshAll();
        }
        private void picturebox_MouseEnter(object sender, EventArgs e)
        {
            MyPictureBox pic = (MyPictureBox)sender;

            // Empty slots get no hover effect, and the selected slot keeps its look.
            if (pic.MyIndex + nCurShowMin - 1 >= listPathThumbImage.Count)
            {
                return;
            }

            if (pic.MyMode != MyPictureBox.Mode.Selected)
            {
                pic.Cursor = Cursors.Hand;
                pic.MyMode = MyPictureBox.Mode.HighLight;
            }
        }
        private void picturebox_MouseLeave(object sender, EventArgs e)
        {
            MyPictureBox pic = (MyPictureBox)sender;

            // The cursor is reset even for empty slots.
            pic.Cursor = Cursors.Arrow;

            if (pic.MyIndex + nCurShowMin - 1 >= listPathThumbImage.Count)
            {
                return;
            }

            if (pic.MyMode != MyPictureBox.Mode.Selected)
            {
                pic.MyMode = MyPictureBox.Mode.Normal;
            }
        }
        #endregion
    }
}
