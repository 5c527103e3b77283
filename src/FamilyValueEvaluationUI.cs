/*
 * Builds and lays out a fixed-size panel for evaluating one family file. The panel holds a preview
 * picture, a name label, a score label that shares its place with a placeholder picture, a note
 * picture, three image buttons and a recommendation list. CalculateGeometryInformation turns the
 * panel size szPL into every child's pt/sz pair. The constructor and RefreshAll both read those
 * pairs, so the geometry has to be recomputed before anything is placed. Mouse handlers move each
 * MyButton between its Mode states, and button_MouseUp dispatches on MyText to upload, automatic
 * evaluation or manual evaluation. MyButton paints one frame of a four-frame horizontal image
 * strip, chosen by its mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    class FamilyValueEvaluationUI
    {

        #region UI

        /// <summary>
        /// Container for every control created here; it is added to the parent collection only at
        /// the end of the constructor.
        /// </summary>
        private Panel pl;
        private PictureBox pbPicShow;
        private MyLabel lbNoteName;
        private MyLabel lbFamilyValue;
        /// <summary>
        /// Sits on exactly the same rectangle as lbFamilyValue, and the handlers keep only one of
        /// the two visible: this picture while there is no score, the label once a score exists.
        /// </summary>
        private PictureBox pbFamilyValue;
        private MyButton btnUploadFamily;
        private MyButton btnStartEvaluation;
        private MyButton btnManualEvaluation;
        private PictureBox pbNote;
        private PictureBox pbTip;
        private MyLabel lbRecommendShow;

        /// <summary>
        /// Shared with FamilyRecommendCtrl, which receives it as RecommendUI2 in the constructor.
        /// </summary>
        private FamilyBriefUI fbuiRecommendShow;

        #endregion


        #region Geometry

        /// <summary>
        /// Outer margin of 19 pixels, used by CalculateGeometryInformation and pl_Paint for the gap
        /// to the panel's top, left and right edges.
        /// </summary>
        private int nES = 19;

        /// <summary>
        /// Only ptPL and szPL are inputs; every other pt/sz pair is overwritten by
        /// CalculateGeometryInformation on each RefreshAll, so setting them directly would not
        /// last.
        /// </summary>
        private Point ptPL;
        private Point ptPS;
        private Point ptNN;
        private Point ptFV;
        private Point ptUF;
        private Point ptSE;
        private Point ptME;
        private Point ptRS;
        private Point ptRSName;
        private Point ptN;
        private Point ptT;

        private Size szPL;
        private Size szPS;
        private Size szNN;
        private Size szFV;
        private Size szUF;
        private Size szSE;
        private Size szME;
        private Size szRS;
        private Size szRSName;
        private Size szN;
        private Size szT;

        /// <summary>
        /// Always 450x470 once the geometry has been computed, whatever the panel size.
        /// </summary>
        public Size PictureSize { get { return szPS; } }
        /// <summary>
        /// Location and Size only store the value; pl moves or resizes and the layout is recomputed
        /// at the next RefreshAll.
        /// </summary>
        public Point Location { get { return ptPL; } set { ptPL = value; } }
        public Size Size { get { return szPL; } set { szPL = value; } }

        #endregion


        #region Property

        /// <summary>
        /// Stored only; lbNoteName shows the new name after the next RefreshAll.
        /// </summary>
        public string FileName
        {
            set { strFileName = value; }
            get { return strFileName; }
        }
        public bool Visible
        {
            get { return pl.Visible; }
            set { pl.Visible = value; }
        }
        /// <summary>
        /// Write-only pass-through to the recommendation list; fbuiRecommendShow is created in the
        /// constructor, so this can be set any time after construction.
        /// </summary>
        public EventHandler DoubleClick { set { fbuiRecommendShow.DoubleClick = value; } }

        #endregion


        #region Variable

        private string strFileName = "";

        #endregion


        #region Construction

        /// <summary>
        /// Runs in a fixed order: panel, geometry, children, recommendation list, attach to parent,
        /// then registration with FamilyEvaluationCtrl.
        /// </summary>
        public FamilyValueEvaluationUI(Control.ControlCollection fatherC, Point ptPos, Size size)
        {
            #region 创建领域坐标系统和所有控件

            #region 所有面板

            pl = new Panel();
            // The chained assignments store position and size in both pl and ptPL/szPL;
            // CalculateGeometryInformation reads szPL, so these must come before it.
            pl.Location = ptPL = ptPos;
            pl.BackColor = Color.FromArgb(245, 245, 245);
            pl.BorderStyle = BorderStyle.None;
            pl.Size = szPL = size;
            pl.MouseMove += new MouseEventHandler(all_MouseMove);

            #region Paint

            pl.Paint += new PaintEventHandler(pl_Paint);

            #endregion

            #endregion

            #region 计算UI坐标系统

            // Until this call every child pt/sz is empty, so it has to run before any child is
            // given a location or size.
            CalculateGeometryInformation();

            #endregion

            #region 族图片显示

            // 族图片显示
            pbPicShow = new PictureBox();
            pbPicShow.Location = ptPS;
            pbPicShow.Size = szPS;
            pbPicShow.BackColor = Color.White;
            pbPicShow.SizeMode = PictureBoxSizeMode.CenterImage;
            // Default picture, also the fallback RefreshUI uses when tmp.jpeg yields no image.
            pbPicShow.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "tip1.jpg");
            pbPicShow.BorderStyle = BorderStyle.None;
            pbPicShow.MouseMove += new MouseEventHandler(all_MouseMove);

            #region Paint

            pbPicShow.Paint += new PaintEventHandler(PbPicShow_Paint);

            #endregion

            pl.Controls.Add(pbPicShow);

            #endregion

            #region 族名显示

            // 族名显示
            lbNoteName = new MyLabel();
            // strFileName is still "" at this point, so the name only appears after FileName is
            // set and RefreshAll runs.
            lbNoteName.Text = strFileName;
            lbNoteName.Location = ptNN;
            lbNoteName.Font = new Font("Arial", 12f, FontStyle.Regular);
            lbNoteName.Size = szNN;
            lbNoteName.BackColor = Color.White;
            lbNoteName.ForeColor = Color.FromArgb(0, 0, 0);
            lbNoteName.MyMode = MyLabel.Mode.Middle;
            lbNoteName.MyStyle = MyLabel.Style.Normal;
            lbNoteName.RefreshAll();
            lbNoteName.BorderStyle = BorderStyle.None;
            lbNoteName.MouseMove += new MouseEventHandler(all_MouseMove);
            pl.Controls.Add(lbNoteName);

            #endregion

            #region 族分值展示

            // 族分值展示
            lbFamilyValue = new MyLabel();
            // Prefix and Last surround the score later placed in MyText; the label starts hidden,
            // with pbFamilyValue shown in its place.
            lbFamilyValue.Prefix = "分值：";                
            lbFamilyValue.Last = "分";
            lbFamilyValue.MyText = "";
            lbFamilyValue.Location = ptFV;
            lbFamilyValue.Font = new Font("Arial", 16f, FontStyle.Regular);                
            lbFamilyValue.Size = szFV;
            lbFamilyValue.ForeColor = Color.FromArgb(51, 51, 51);
            lbFamilyValue.BackColor = Color.White;
            lbFamilyValue.FontHightLight = new Font("Arial", 25f, FontStyle.Bold);
            lbFamilyValue.HighlightColor = Color.FromArgb(255, 120, 2);
            lbFamilyValue.BorderStyle = BorderStyle.None;
            lbFamilyValue.MouseMove += new MouseEventHandler(all_MouseMove);
            lbFamilyValue.Visible = false;
            lbFamilyValue.MyMode = MyLabel.Mode.Middle;
            lbFamilyValue.MyStyle = MyLabel.Style.PriceHighlight;
            lbFamilyValue.RefreshAll();
            pl.Controls.Add(lbFamilyValue);

            // 族分值展示
            pbFamilyValue = new PictureBox();
            // Same location and size as lbFamilyValue, so whichever of the two is visible fills
            // the score area.
            pbFamilyValue.Location = ptFV;
            pbFamilyValue.Size = szFV;
            pbFamilyValue.BackColor = Color.White;
            pbFamilyValue.SizeMode = PictureBoxSizeMode.CenterImage;
            pbFamilyValue.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "价格显示区.jpg");
            pbFamilyValue.BorderStyle = BorderStyle.None;
            pbFamilyValue.BackColor = Color.White;
            pl.Controls.Add(pbFamilyValue);

            #endregion

            #region 族分值说明

            // 族分值说明
            pbNote = new PictureBox();
            pbNote.Location = ptN;
            pbNote.Size = szN;
            pbNote.BackColor = Color.White;
            pbNote.SizeMode = PictureBoxSizeMode.CenterImage;
            pbNote.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "评测说明.jpg");
            pbNote.BorderStyle = BorderStyle.None;
            pbNote.BackColor = Color.White;
            pl.Controls.Add(pbNote);

            #endregion

            #region 上传族、自动评测、人工评测按钮

            // 上传族
            btnUploadFamily = new MyButton(140, 35);
            btnUploadFamily.MyFont = new Font("Arial", 8f, FontStyle.Regular);
            btnUploadFamily.Location = ptUF;
            btnUploadFamily.Size = szUF;
            btnUploadFamily.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "族上传.png";
            btnUploadFamily.MyText = "族上传";
            // Text drawing is turned off, so the image strip alone shows the caption.
            btnUploadFamily.IsTextShow = false;
            btnUploadFamily.MouseEnter += new EventHandler(button_MouseEnter);
            btnUploadFamily.MouseLeave += new EventHandler(button_MouseLeave);
            btnUploadFamily.MouseUp += new MouseEventHandler(button_MouseUp);
            btnUploadFamily.MouseDown += new MouseEventHandler(button_MouseDown);
            btnUploadFamily.MouseMove += new MouseEventHandler(all_MouseMove);
            pl.Controls.Add(btnUploadFamily);

            // 自动评测
            btnStartEvaluation = new MyButton(140, 35);
            btnStartEvaluation.MyFont = new Font("Arial", 8f, FontStyle.Regular);
            btnStartEvaluation.Location = ptSE;
            btnStartEvaluation.Size = szSE;
            btnStartEvaluation.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "自动评测.png";
            btnStartEvaluation.MyText = "自动评测";
            btnStartEvaluation.IsTextShow = false;
            // Starts disabled; RefreshUI enables it only when FamilyEvaluationCtrl reports
            // IsFileUploaded.
            btnStartEvaluation.MyMode = MyButton.Mode.Disable;
            btnStartEvaluation.MouseEnter += new EventHandler(button_MouseEnter);
            btnStartEvaluation.MouseLeave += new EventHandler(button_MouseLeave);
            btnStartEvaluation.MouseUp += new MouseEventHandler(button_MouseUp);
            btnStartEvaluation.MouseDown += new MouseEventHandler(button_MouseDown);
            btnStartEvaluation.MouseMove += new MouseEventHandler(all_MouseMove);
            pl.Controls.Add(btnStartEvaluation);

            // 人工评测
            btnManualEvaluation = new MyButton(140, 35);
            btnManualEvaluation.MyFont = new Font("Arial", 8f, FontStyle.Regular);
            btnManualEvaluation.Location = ptME;
            btnManualEvaluation.Size = szME;
            btnManualEvaluation.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "人工评测.png";
            // The text here differs from the image file name, and it is this text that must match
            // the "人工测评" case in button_MouseUp.
            btnManualEvaluation.MyText = "人工测评";
            btnManualEvaluation.IsTextShow = false;
            btnManualEvaluation.MouseEnter += new EventHandler(button_MouseEnter);
            btnManualEvaluation.MouseLeave += new EventHandler(button_MouseLeave);
            btnManualEvaluation.MouseUp += new MouseEventHandler(button_MouseUp);
            btnManualEvaluation.MouseDown += new MouseEventHandler(button_MouseDown);
            btnManualEvaluation.MouseMove += new MouseEventHandler(all_MouseMove);
            pl.Controls.Add(btnManualEvaluation);

            #endregion

            #region 最新推荐

            // 最新推荐标题
            lbRecommendShow = new MyLabel();
            lbRecommendShow.MyText = "最新推荐";
            lbRecommendShow.Location = ptRSName;
            lbRecommendShow.Font = new Font("微软雅黑", 11f, FontStyle.Regular);
            lbRecommendShow.Size = szRSName;
            lbRecommendShow.ForeColor = Color.FromArgb(51, 51, 51);
            lbRecommendShow.BackColor = Color.FromArgb(255, 255, 255);
            lbRecommendShow.BorderStyle = BorderStyle.None;
            lbRecommendShow.MyMode = MyLabel.Mode.Left;
            lbRecommendShow.OffsetX = 18f;
            lbRecommendShow.MouseMove += new MouseEventHandler(all_MouseMove);
            pl.Controls.Add(lbRecommendShow);
            lbRecommendShow.RefreshAll();

            #endregion

            #region tip

            // 提示图片
            pbTip = new PictureBox();
            pbTip.Location = ptT;
            pbTip.Size = szT;
            pbTip.BackColor = Color.White;
            pbTip.SizeMode = PictureBoxSizeMode.CenterImage;
            pbTip.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "tip2.jpg");
            pbTip.BorderStyle = BorderStyle.None;
            pbTip.MouseMove += new MouseEventHandler(all_MouseMove);
            pl.Controls.Add(pbTip);

            #endregion

            #region 推荐列表

            // The list gets pl's control collection and the ptRS/szRS rectangle, then is
            // registered as RecommendUI2 on FamilyRecommendCtrl.
            fbuiRecommendShow = new FamilyBriefUI(pl.Controls, ptRS, szRS, 4, 1, 15, 0);
            fbuiRecommendShow.Name = "最新推荐";
            fbuiRecommendShow.ResetAllFont(new Font("微软雅黑", 8f, FontStyle.Regular));
            fbuiRecommendShow.BackColor = Color.FromArgb(255, 255, 255);
            fbuiRecommendShow.FamilyNameOffsetX = 1f;
            fbuiRecommendShow.RefreshAll();
            FamilyRecommendCtrl.Instance.RecommendUI2 = fbuiRecommendShow;

            #endregion

            // Attached to the parent only after every child exists and is positioned.
            fatherC.Add(pl);
            #endregion

            // 类赋值
            FamilyEvaluationCtrl.Instance.UI = this;
        }

        /// <summary>
        /// Draws four gray L-shaped corner marks, 5 px thick, with 40 px arms inset 10 px from the
        /// picture's edges. For a 450x470 picture the bottom-left mark runs (10,420) to (10,460) to
        /// (50,460). Drawing errors are swallowed.
        /// </summary>
        void PbPicShow_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Pen penGray = new Pen(Color.FromArgb(228, 228, 228), 5);

                Point[] arrPoint1 = new Point[]{
                    new Point(10, 50),
                    new Point(10, 10),
                    new Point(50, 10)
                    };
                e.Graphics.DrawLines(penGray, arrPoint1);

                Point[] arrPoint2 = new Point[]{
                    new Point(10, pbPicShow.Height - 50),
                    new Point(10, pbPicShow.Height - 10),
                    new Point(50, pbPicShow.Height - 10)
                    };
                e.Graphics.DrawLines(penGray, arrPoint2);

                Point[] arrPoint3 = new Point[]{
                    new Point(pbPicShow.Width - 10, 50),
                    new Point(pbPicShow.Width - 10, 10),
                    new Point(pbPicShow.Width - 50, 10)
                    };
                e.Graphics.DrawLines(penGray, arrPoint3);

                Point[] arrPoint4 = new Point[]{
                    new Point(pbPicShow.Width - 10, pbPicShow.Height - 50),
                    new Point(pbPicShow.Width - 10, pbPicShow.Height - 10),
                    new Point(pbPicShow.Width - 50, pbPicShow.Height - 10)
                    };
                e.Graphics.DrawLines(penGray, arrPoint4);
                penGray.Dispose();
            }
            catch (Exception)
            {

            }
        }

        #endregion


        #region 画面显示

        /// <summary>
        /// Called from a non-UI thread, this marshals itself through MainForm.Instance.Invoke,
        /// which blocks until the UI thread has run it; there InvokeRequired is false and the else
        /// branch does the work. Any exception is swallowed.
        /// </summary>
        public void RefreshAll()
        {
            try
            {
                if (pl.InvokeRequired)
                {
                    DelegateRefresh delegateRefresh = new DelegateRefresh();
                    delegateRefresh.mainThread = new DelegateRefresh.refreshDelegate(RefreshAll);
                    MainForm.Instance.Invoke(delegateRefresh.mainThread);
                }
                else
                {
                    // 计算UI坐标系统
                    CalculateGeometryInformation();

                    // Applies the freshly computed geometry and reloads the preview and the button
                    // states.
                    RefreshUI();
                }
            }
            catch (Exception)
            {
            }
        }

        // 计算UI坐标系统
        private void CalculateGeometryInformation()
        {
            // The layout is anchored to the right edge, with a 150 px recommendation column inside
            // the margin. For a panel 1000 wide, ptRSName.X = 1000 - 19 - 150 = 831.
            ptRSName = new Point(szPL.Width - nES - 150, 20);
            szRSName = new Size(150, 25);

            ptRS = new Point(szPL.Width - nES - 150, ptRSName.Y + szRSName.Height);
            // The list fills the height below its 25 px title: H - 38 - 25 - 9, so H - 72 for a
            // panel of height H.
            szRS = new Size(150, szPL.Height - nES * 2 - szRSName.Height - 9);

            // The name/score/note column, 430 wide, ends 20 px left of the recommendation column.
            // With ptRSName.X = 831 this gives ptNN.X = 381.
            ptNN = new Point(ptRSName.X - 20 - 430, nES);
            szNN = new Size(430, 59);

            // The manual button sits 59 px inside the column and the automatic button 30 px to its
            // right. With ptNN.X = 381, ME.X = 440 and SE.X = 440 + 30 + 140 = 610.
            ptME = new Point(ptNN.X + 59, 322);
            szME = new Size(140, 35);

            ptSE = new Point(ptME.X + 30 + szME.Width, ptME.Y);
            szSE = new Size(140, 35);

            // Unlike the right column, the upload button, preview and tip use fixed left/top
            // positions that do not depend on the panel width.
            ptUF = new Point(175, 530);
            szUF = new Size(140, 35);

            ptPS = new Point(nES, nES);
            szPS = new Size(450, 470);

            ptFV = new Point(ptNN.X, 158);
            szFV = new Size(430, 50);

            // Offset 1 px and 2 px narrower than the name label, so the note picture sits inside
            // the white column painted by pl_Paint.
            ptN = new Point(ptNN.X + 1, 468);
            szN = new Size(428, 155);

            // Placed directly below the upload button: 530 + 35 = 565.
            ptT = new Point(ptPS.X, ptUF.Y + szUF.Height);
            szT = new Size(450, 58);
        }

        // 画面显示
        private void RefreshUI()
        {
            // This is where values set through the Location and Size properties take effect.
            pl.Location = ptPL;
            pl.Size = szPL;

            #region 族图片显示

            // 族图片显示
            try
            {
                pbPicShow.Location = ptPS;
                pbPicShow.Size = szPS;

                // The preview is reloaded from tmp.jpeg on every refresh. When that file gives no
                // image, the default tip picture is put back. The image shown before is released.
                if (pbPicShow.Image != null) pbPicShow.Image.Dispose();
                pbPicShow.Image = Common.GetImageFromFile(SystemInfo.Instance.ImagePath + "tmp.jpeg");

                if (pbPicShow.Image == null)
                {
                    pbPicShow.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "tip1.jpg");
                }
            }
            catch (Exception) {  }
            #endregion

            #region 族名显示

            // 族名显示
            lbNoteName.Location = ptNN;
            lbNoteName.Size = szNN;
            // Picks up the current FileName.
            lbNoteName.MyText = strFileName;
            lbNoteName.RefreshAll();
            #endregion

            #region 族分值展示

            lbFamilyValue.Location = ptFV;
            lbFamilyValue.Size = szFV;

            pbFamilyValue.Location = ptFV;
            pbFamilyValue.Size = szFV;

            #endregion

            #region 上传族、自动评测、人工测评按钮

            btnStartEvaluation.Location = ptSE;
            btnStartEvaluation.Size = szSE;
            // 上传族完
            if (FamilyEvaluationCtrl.Instance.IsFileUploaded)
            {
                btnStartEvaluation.MyMode = MyButton.Mode.Normal;
            }
            else
            {
                btnStartEvaluation.MyMode = MyButton.Mode.Disable;
            }

            btnManualEvaluation.Location = ptME;
            btnManualEvaluation.Size = szME;

            #endregion

            #region 最新推荐

            // 族推荐
            lbRecommendShow.Location = ptRSName;
            lbRecommendShow.Size = szRSName;

            // Refreshes the recommendation list on each refresh, after its title label has been
            // repositioned.
            fbuiRecommendShow.RefreshAll();

            #endregion

            // Every refresh clears the main form's TopMost flag.
            MainForm.Instance.TopMost = false;
        }

        /// <summary>
        /// Wired to pl and to the children created here, but not to the recommendation list, so
        /// moving over any of them sets the list's HoverOldIndex to -1.
        /// </summary>
        private void all_MouseMove(object sender, EventArgs e)
        {
            fbuiRecommendShow.HoverOldIndex = -1;
        }

        /// <summary>
        /// Paints white backgrounds behind the middle column and the upload area. rect1 spans nES
        /// to nES + 604; rect2 starts 30 px above the upload button, at 500, and is 123 high. A 1
        /// px gray rule is drawn just under the name label, at y = 19 + 59 + 1 = 79, inset 10 px at
        /// both ends.
        /// </summary>
        private void pl_Paint(object sender, PaintEventArgs e)
        {
            // 覆盖白色
            Rectangle rect1 = new Rectangle(ptNN.X, nES, szNN.Width, 604);
            Rectangle rect2 = new Rectangle
                      (ptPS.X, ptUF.Y - 30, 450, 123);
            SolidBrush solidBrushWhite = new SolidBrush(Color.White);
            Pen penGray = new Pen(Color.FromArgb(228, 228, 228), 1);

            e.Graphics.FillRectangle(solidBrushWhite, rect1);
            e.Graphics.FillRectangle(solidBrushWhite, rect2);
            e.Graphics.DrawLine(penGray, new Point(ptNN.X + 10, ptNN.Y + szNN.Height + 1),
                new Point(ptNN.X + szNN.Width - 10, ptNN.Y + szNN.Height + 1));

            try
            {
                // A 7 px white strip directly below the list. With ptRS.Y = 45 and a list height
                // of H - 72, it covers H - 27 to H - 20.
                Rectangle rect3 = new Rectangle(ptRS.X, ptRS.Y + szRS.Height, szRS.Width, 7);
                e.Graphics.FillRectangle(solidBrushWhite, rect3);
            }
            catch (Exception)
            {

            }
            solidBrushWhite.Dispose();
            penGray.Dispose();
        }
        #endregion


        #region 按钮控制

        /// <summary>
        /// Only Normal or HighLight buttons become highlighted; Disable is kept, and Selected is
        /// kept so a pressed button does not lose its pressed look while the mouse is down.
        /// </summary>
        private void button_MouseEnter(object sender, EventArgs e)
        {
            MyButton bt = (MyButton)sender;

            if (bt.MyMode != MyButton.Mode.Disable && bt.MyMode != MyButton.Mode.Selected)
            {
                bt.Cursor = Cursors.Hand;
                bt.MyMode = MyButton.Mode.HighLight;
            }
        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
            MyButton bt = (MyButton)sender;

            // The cursor is always reset, while Disable and Selected modes survive leaving, like
            // in MouseEnter.
            bt.Cursor = Cursors.Arrow;
            if (bt.MyMode != MyButton.Mode.Disable && bt.MyMode != MyButton.Mode.Selected)
            {
                bt.MyMode = MyButton.Mode.Normal;
            }
        }

        /// <summary>
        /// MouseUp acts as the click. The release point, in client coordinates, must lie within the
        /// button, edges included: x == Width still counts as inside. The handler then switches on
        /// MyText. Each active case puts the button back to Normal, since MouseDown left it
        /// Selected.
        /// </summary>
        private void button_MouseUp(object sender, EventArgs e)
        {
            MyButton bt = (MyButton)sender;
            Point ptM = bt.PointToClient(Cursor.Position);

            if (ptM.X < 0 || ptM.Y < 0 || ptM.X > bt.Size.Width || ptM.Y > bt.Size.Height)
            {
                // Released outside: the press is cancelled and the button looks as before it.
                if (bt.MyMode == MyButton.Mode.Selected)
                {
                    bt.MyMode = MyButton.Mode.Normal;
                }
                return;
            }

            switch (bt.MyText)
            {
                case "族上传":
                    // A disabled button stays Disable through MouseDown, so this check is what
                    // makes it inert.
                    if (bt.MyMode == MyButton.Mode.Disable)
                    {
                        return;
                    }

                    // 刷新按钮状态
                    bt.MyMode = MyButton.Mode.Normal;

                    // 上传族
                    if (UserCtrl.Instance.Token.Length > 0)
                    {
                        // 不再展示
                        lbFamilyValue.MyText = "";
                        lbFamilyValue.Visible = false;
                        lbFamilyValue.RefreshAll();
                        pbFamilyValue.Visible = true;

                        // 上传文件的打开窗口
                        OpenFileDialog openFileDialog = new OpenFileDialog();
                        openFileDialog.Multiselect = false;
                        openFileDialog.Filter = "族文件|*.rfa";
                        openFileDialog.RestoreDirectory = true;
                        openFileDialog.FilterIndex = 1;

                        if (openFileDialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }

                        // 记录族文件路径
                        FamilyEvaluationCtrl.Instance.UploadFilePath = openFileDialog.FileName;

                        // 请求读取族属性
                        RevitCtrl.Instance.Request.Make(RequestId.GetFamilyProperty);
                    }
                    else
                    {
                        MessageBox.Show("请先登录！", "提示");
                    }
                    break;
                case "自动评测":
                    if (bt.MyMode == MyButton.Mode.Disable)
                    {
                        return;
                    }

                    // 刷新按钮状态
                    bt.MyMode = MyButton.Mode.Normal;

                    // 自动评测
                    if (UserCtrl.Instance.Token.Length > 0)
                    {
                        // An empty string counts as failure; a non-empty one is shown as the
                        // score, with the placeholder hidden.
                        string strScore = FamilyEvaluationCtrl.Instance.MachineEvaluation();

                        // 成功
                        if (strScore.Length > 0)
                        {
                            lbFamilyValue.MyText = strScore;
                            lbFamilyValue.Visible = true;
                            lbFamilyValue.RefreshAll();
                            pbFamilyValue.Visible = false;
                        }
                        else
                        { // 失败
                            lbFamilyValue.MyText = "";
                            lbFamilyValue.Visible = false;
                            lbFamilyValue.RefreshAll();
                            pbFamilyValue.Visible = true;

                            MessageBox.Show("自动评测出现问题", "提示");
                        }
                    }
                    else
                    {
                        MessageBox.Show("请先登录！", "提示");
                    }
                    break;
                // Opens a modal requirement form in FVE mode with the ArtificialEvaluation submit
                // style; ShowDialog blocks until it is closed.
                case "人工测评":

                    // 刷新按钮状态
                    bt.MyMode = MyButton.Mode.Normal;

                    // 人工评测，发出需求
                    new SubmitRequirementForm(MainForm.Instance,
                            SubmitRequirementForm.ShowMode.FVE,
                            SubmitRequirementForm.SubmitStyle.ArtificialEvaluation)
                    {
                        // 不在任务栏显示
                        ShowInTaskbar = false
                    }.ShowDialog();
                    break;
                // Any other caption only restores the Normal look.
                default:

                    // 刷新按钮状态
                    bt.MyMode = MyButton.Mode.Normal;
                    break;
            }
        }

        /// <summary>
        /// Marks the pressed look; button_MouseUp or button_MouseLeave later sets it back.
        /// </summary>
        private void button_MouseDown(object sender, EventArgs e)
        {
            MyButton bt = (MyButton)sender;

            if (bt.MyMode != MyButton.Mode.Disable && bt.MyMode != MyButton.Mode.Selected)
            {
                bt.MyMode = MyButton.Mode.Selected;
            }
        }
        #endregion
    }

    // 按钮
    class MyButton : PictureBox
    {
        #region 属性

        /// <summary>
        /// Caption used both as painted text and as the dispatch key in
        /// FamilyValueEvaluationUI.button_MouseUp.
        /// </summary>
        private string strText;
        private Font font = new Font("微软雅黑", 7, FontStyle.Regular);
        /// <summary>
        /// Overwritten by OnPaint from the current mode before the text is drawn, so a value given
        /// through MyColor does not last past the next paint.
        /// </summary>
        private Color color;
        private Mode enMode;
        /// <summary>
        /// Default image strip, loaded by the constructor; MyBackPicPath replaces both the path and
        /// the loaded image.
        /// </summary>
        private string strPicPath = SystemInfo.Instance.ImageResourcePath + "30_30.png";
        private Image image;
        /// <summary>
        /// Size of one frame in the source strip; frames lie side by side, so the strip must be at
        /// least four frames wide.
        /// </summary>
        private int nPicWidth;
        private int nPicHeight;
        /// <summary>
        /// Starts at -1 and is only stored and returned here.
        /// </summary>
        private int index = -1;
        private bool bIsTextShow = true;

        public string MyText
        {
            set
            {
                strText = value;
            }
            get
            {
                return strText;
            }
        }
        public Font MyFont
        {
            set
            {
                font = value;
            }
            get
            {
                return font;
            }
        }
        public Color MyColor
        {
            set
            {
                color = value;
            }
            get
            {
                return color;
            }
        }
        public Mode MyMode
        {
            set
            {
                enMode = value;
                // Invalidate makes every mode change repaint with the matching frame.
                Invalidate();
            }
            get
            {
                return enMode;
            }
        }
        public int MyIndex
        {
            set
            {
                index = value;
            }
            get
            {
                return index;
            }
        }
        public string MyBackPicPath
        {
            set
            {
                strPicPath = value;
                // The image is loaded as soon as the path is set, not at paint time.
                image = Common.GetImageFromFile(value);
            }
            get
            {
                return strPicPath;
            }
        }
        public bool IsTextShow
        {
            set
            {
                bIsTextShow = value;
            }
            get
            {
                return bIsTextShow;
            }
        }
        #endregion

        #region 枚举
        /// <summary>
        /// The declaration order matches the frame order in the strip: Normal is frame 0 through
        /// Disable, frame 3.
        /// </summary>
        public enum Mode
        {
            Normal,
            HighLight,
            Selected,
            Disable
        }
        #endregion

        #region 构造
        public MyButton(int nPicWidth, int nPicHeight)
        {
            this.nPicWidth = nPicWidth;
            this.nPicHeight = nPicHeight;
            // Field initializers have already run, so strPicPath holds the default path here.
            image = Common.GetImageFromFile(strPicPath);
        }
        #endregion

        #region 重载
        /// <summary>
        /// After the base paint, the frame for the current mode is cut from the strip at x = frame
        /// * nPicWidth and scaled into the whole client area. With nPicWidth 140, Selected uses
        /// source x 280 to 420. The text color is also picked per mode.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            switch (enMode)
            {
                case Mode.Normal:
                    {
                        color = Color.FromArgb(0, 0, 0);

                        Rectangle cRectangle = new Rectangle(0, 0, nPicWidth, nPicHeight);
                        pevent.Graphics.DrawImage(image, this.ClientRectangle, cRectangle, GraphicsUnit.Pixel);
                    }
                    break;
                case Mode.HighLight:
                    {
                        color = Color.FromArgb(255, 255, 255);

                        Rectangle cRectangle = new Rectangle(nPicWidth, 0, nPicWidth, nPicHeight);
                        pevent.Graphics.DrawImage(image, this.ClientRectangle, cRectangle, GraphicsUnit.Pixel);
                    }
                    break;
                case Mode.Selected:
                    {
                        color = Color.FromArgb(235, 100, 7);

                        Rectangle cRectangle = new Rectangle(nPicWidth * 2, 0, nPicWidth, nPicHeight);
                        pevent.Graphics.DrawImage(image, this.ClientRectangle, cRectangle, GraphicsUnit.Pixel);
                    }
                    break;
                case Mode.Disable:
                    {
                        color = Color.FromArgb(128, 128, 128);

                        Rectangle cRectangle = new Rectangle(nPicWidth * 3, 0, nPicWidth, nPicHeight);
                        pevent.Graphics.DrawImage(image, this.ClientRectangle, cRectangle, GraphicsUnit.Pixel);
                    }
                    break;
            }

            // Text is centered from its measured size: a 60 px wide caption on a 140 px button
            // starts at x = 40.
            if (bIsTextShow == true)
            {
                // 文字大小
                SizeF cSize = TextRenderer.MeasureText(strText, font);

                using (SolidBrush brush = new SolidBrush(color))
                    pevent.Graphics.DrawString(strText,
                        font,
                        brush,
                        (this.Width - cSize.Width) / 2,
                        (this.Height - cSize.Height) / 2);
            }
        }
        #endregion
    }
}
