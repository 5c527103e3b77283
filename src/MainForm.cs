/*
 * A borderless WinForms window serves as the shell of a family library, with one lazily created
 * instance for the whole program. On Load it computes every control rectangle in
 * CalculateGeometryInformation, then builds the header labels, the view buttons, the search box
 * and the title-bar buttons. It also builds two content views that share one rectangle, of which
 * only one is visible at a time. Mouse handlers move each MyButton through Normal, HighLight and
 * Selected looks, and button_MouseUp acts on the button's MyText. InitBrowsingState and
 * InitValueEvaluationState swap the visible view, and a requested ShowState is applied once, on
 * Load or Paint, then reset to NoneState. Logging in or out changes label texts, after which the
 * geometry is recomputed and reapplied through RefreshUI.
 */
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Bramenia
{
    /// <summary>
    /// Window built by hand in MainForm_Load rather than by the designer; the only way to get one
    /// is the Instance property.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// The single form returned by Instance; it stays set after the X button hides the window,
        /// so the same object, with its controls, is reused.
        /// </summary>
        private static volatile MainForm _instance = null;
        #region 变量
        private PictureBox pbLogo;//Logo图片
        private Label lbUserName;//用户名
        private PictureBox pbVTSplitLine;//垂直分割线
        private Label lbLogInOrOut;//登录，退出按钮
        private MyButton btnFamilyBrowsing;//族浏览按钮
        private MyButton btnFamilyValueEvaluation;//族价值评价按钮
        private MyTextBox tbSearch;//搜索框
        private MyButton btnSearch;//搜索按钮
        private FamilyBrowsingUI uiFamilyBrowsing;
        private FamilyValueEvaluationUI uiFamilyValueEvaluation;
        private MyButton btnMin;
        private MyButton btnSet;
        private MyButton btnExit;
        private static readonly Font fontLabelHover = new Font("Arial", 8, FontStyle.Bold);//悬停时标签的字体

        /// <summary>
        /// Cursor position inside the form at the last mouse down; form_MouseMove subtracts it from
        /// the screen position so the grabbed point stays under the cursor while dragging.
        /// </summary>
        private Point ptForm;//设置窗体时，存储的坐标

        private Point ptLogo;//Logo图片左上角的坐标
        private Point ptUN;//用户名左上角坐标
        private Point ptVTSL;//垂直分割线左上角坐标
        private Point ptLIO;//登录，退出按钮
        private Point ptBtnFB;//族浏览按钮左上角坐标
        private Point ptBtnFVE;//族评价按钮左上角坐标
        private Point ptTBS;//搜索框左上角坐标
        private Point ptBtnS;//搜索按钮左上角坐标
        private Point ptUIFB;//ui族浏览控件左上角坐标
        /// <summary>
        /// Top-left corners used for btnMin, btnExit and btnSet respectively, laid out right to
        /// left from the form's right edge.
        /// </summary>
        private Point ptM;
        private Point ptE;
        private Point ptS;
        /// <summary>
        /// Anchor for the lower header: its Y sets the logo height and the search row height, and
        /// its width sets where the search button ends.
        /// </summary>
        private Point ptHZSL;

        private Size szLogo;//Logo大小
        private Size szUN;//用户名大小
        private Size szVTSL;//垂直分割线大小
        private Size szLIO;//登录和退出按钮大小
        private Size szBtnFB;//族浏览按钮大小
        private Size szBtnFVE;//族评价按钮大小
        private Size szTBS;//搜索框大小
        private Size szBtnS;//搜索按钮大小
        private Size szUIFB;//族浏览ui大小
        private Size szM;
        private Size szE;
        private Size szS;
        private Size szHZSL;//分割线大小

        /// <summary>
        /// Margin between the window edge and the outer controls, read by every edge calculation in
        /// CalculateGeometryInformation.
        /// </summary>
        private int nES;//按钮和窗体、部件边缘的距离

        private int nESBtn = 2;//按钮之间的距离

        private int nESBtnWithTB = 2;//按钮和文本框间的距离

        private int nESUNWithVTSL = 2;//用户名和垂直分割线间的距离
        private int nESVTSLWithLIO = 2;//垂直分割线和登出按钮间的距离

        private int nESLogoWithHZSL;//Logo到水平分割线的距离
        private int nESHZSLWithBelow;//水平分割线到下边框的距离

        /// <summary>
        /// Container disposed in Dispose; stays null unless components are added to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Which view to show the next time the form loads or paints; NoneState means leave the
        /// current view alone.
        /// </summary>
        public enum ENShowState
        {
            NoneState = 0, BrowsingState = 1, ValueEvaluationState = 2
        };

        /// <summary>
        /// Written through ShowState and read in MainForm_Load and MainForm_Paint, each of which
        /// resets it to NoneState so the view switch happens only once per assignment.
        /// </summary>
        private ENShowState ssState;
        private string strTip;

        /// <summary>
        /// Creates the form on first access and returns the same object on every later access; the
        /// constructor also refreshes category data at that point.
        /// </summary>
        public static MainForm Instance //单例
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MainForm();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Write-only request that takes effect on the next Load or Paint, not at the moment of
        /// assignment.
        /// </summary>
        public ENShowState ShowState
        {
            set
            {
                ssState = value;
            }
        }

        public string Tip
        {
            set
            {
                strTip = value;
            }
        }
        #endregion

        /// <summary>
        /// Private so Instance is the only creator; category data is refreshed once, at creation,
        /// before Load builds the views.
        /// </summary>
        private MainForm()
        {
            InitializeComponent();
            CategoryCtrl.Instance.RefreshData();
        }

        #region 必要
        //初始化
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Size repeats the value InitializeComponent set; CalculateGeometryInformation reads
            // Width, so size must be final before it runs.
            Text = "云族库";
            Icon = new Icon(SystemInfo.Instance.ImageResourcePath + "large.ico");
            Size = new Size(1100, 750);
            BackColor = Color.White;

            #region 窗体
            // MainForm_Paint is already wired in InitializeComponent, so both paint handlers run
            // on every repaint: this one draws the header bar and search frame.
            MouseDown += new MouseEventHandler(form_MouseDown);
            MouseMove += new MouseEventHandler(form_MouseMove);
            Paint += new PaintEventHandler(form_Paint);

            CenterToParent();

            // Must run before any control below is created, because each control reads its pt/sz
            // fields; lbUserName is still null here, so the 50-wide username slot is chosen.
            CalculateGeometryInformation();
            #endregion

            #region Logo
            pbLogo = new PictureBox();
            pbLogo.Location = ptLogo;
            pbLogo.Size = szLogo;
            pbLogo.SizeMode = PictureBoxSizeMode.Zoom;
            pbLogo.BorderStyle = BorderStyle.None;
            pbLogo.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "logo.jpg");
            Controls.Add(pbLogo);
            #endregion

            #region 用户名
            lbUserName = new Label();
            // A non-empty Token means a logged-in user; otherwise the label offers 注册, and that
            // exact text is compared in label_Click, label_MouseEnter and
            // CalculateGeometryInformation.
            lbUserName.Text = (UserCtrl.Instance.Token.Length > 0) ? UserCtrl.Instance.Name : "注册";
            lbUserName.Location = ptUN;
            lbUserName.Font = new Font("Arial", 8, FontStyle.Bold);
            lbUserName.Size = szUN;
            lbUserName.ForeColor = Color.FromArgb(153, 153, 153);
            lbUserName.BackColor = Color.FromArgb(43, 43, 43);
            lbUserName.TextAlign = ContentAlignment.MiddleRight;
            lbUserName.BorderStyle = BorderStyle.None;
            lbUserName.MouseEnter += new EventHandler(label_MouseEnter);
            lbUserName.MouseLeave += new EventHandler(label_MouseLeave);
            lbUserName.Click += new EventHandler(label_Click);
            Controls.Add(lbUserName);
            #endregion

            #region 垂直分割线
            pbVTSplitLine = new PictureBox();
            pbVTSplitLine.Location = ptVTSL;
            pbVTSplitLine.Size = szVTSL;
            pbVTSplitLine.SizeMode = PictureBoxSizeMode.StretchImage;
            pbVTSplitLine.BorderStyle = BorderStyle.None;
            pbVTSplitLine.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "Split2.jpg");
            Controls.Add(pbVTSplitLine);
            #endregion

            #region 登录、退出按钮
            lbLogInOrOut = new Label();
            // The label text itself is the login state check in label_Click: 退出 logs out, anything
            // else opens the login dialog.
            lbLogInOrOut.Text = (UserCtrl.Instance.Token.Length > 0) ? "退出" : "登录";
            lbLogInOrOut.Location = ptLIO;
            lbLogInOrOut.Font = new Font("Arial", 8, FontStyle.Bold);
            lbLogInOrOut.Size = szLIO;
            lbLogInOrOut.ForeColor = Color.FromArgb(153, 153, 153);
            lbLogInOrOut.BackColor = Color.FromArgb(43, 43, 43);
            lbLogInOrOut.TextAlign = ContentAlignment.MiddleCenter;
            lbLogInOrOut.BorderStyle = BorderStyle.None;
            lbLogInOrOut.MouseEnter += new EventHandler(label_MouseEnter);
            lbLogInOrOut.MouseLeave += new EventHandler(label_MouseLeave);
            lbLogInOrOut.Click += new EventHandler(label_Click);
            Controls.Add(lbLogInOrOut);
            #endregion

            #region 族浏览按钮
            // The constructor arguments match szBtnFB (48x30) assigned below.
            btnFamilyBrowsing = new MyButton(48, 30);
            btnFamilyBrowsing.MyFont = new Font("微软雅黑", 16, FontStyle.Regular);
            btnFamilyBrowsing.Location = ptBtnFB;
            btnFamilyBrowsing.Size = szBtnFB;
            btnFamilyBrowsing.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "族浏览.png";
            // Text is hidden but still matters: button_MouseUp switches on MyText, so it must
            // equal the case label 族浏览.
            btnFamilyBrowsing.MyText = "族浏览";
            btnFamilyBrowsing.IsTextShow = false;
            // Starts Selected because the browsing view is the one visible after Load.
            btnFamilyBrowsing.MyMode = MyButton.Mode.Selected;
            btnFamilyBrowsing.MouseEnter += new EventHandler(button_MouseEnter);
            btnFamilyBrowsing.MouseLeave += new EventHandler(button_MouseLeave);
            btnFamilyBrowsing.MouseUp += new MouseEventHandler(button_MouseUp);
            btnFamilyBrowsing.MouseDown += new MouseEventHandler(button_MouseDown);
            Controls.Add(btnFamilyBrowsing);
            #endregion

            #region 族价值测评按钮
            btnFamilyValueEvaluation = new MyButton(80, 30);
            btnFamilyValueEvaluation.MyFont = new Font("微软雅黑", 10, FontStyle.Regular);
            btnFamilyValueEvaluation.Location = ptBtnFVE;
            btnFamilyValueEvaluation.Size = szBtnFVE;
            btnFamilyValueEvaluation.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "族价值评价.png";
            btnFamilyValueEvaluation.MyText = "族价值测评";
            btnFamilyValueEvaluation.IsTextShow = false;
            btnFamilyValueEvaluation.MyMode = MyButton.Mode.Normal;
            btnFamilyValueEvaluation.MouseEnter += new EventHandler(button_MouseEnter);
            btnFamilyValueEvaluation.MouseLeave += new EventHandler(button_MouseLeave);
            btnFamilyValueEvaluation.MouseUp += new MouseEventHandler(button_MouseUp);
            btnFamilyValueEvaluation.MouseDown += new MouseEventHandler(button_MouseDown);
            btnFamilyValueEvaluation.Visible = true;
            Controls.Add(btnFamilyValueEvaluation);
            #endregion

            #region 搜索框
            tbSearch = new MyTextBox();
            tbSearch.BorderStyle = BorderStyle.None;
            tbSearch.WaterText = "族名称";
            tbSearch.Font = new Font("微软雅黑", 12, FontStyle.Regular);
            tbSearch.TextAlign = HorizontalAlignment.Left;
            tbSearch.Location = ptTBS;
            tbSearch.Size = szTBS;
            tbSearch.AutoSize = false;
            tbSearch.KeyDown += TbSearch_KeyDown;
            Controls.Add(tbSearch);
            #endregion

            #region 搜索按钮
            btnSearch = new MyButton(30, 30);
            btnSearch.MyFont = new Font("微软雅黑", 8, FontStyle.Regular);
            btnSearch.Location = ptBtnS;
            btnSearch.Size = szBtnS;
            btnSearch.MyText = "Search";
            btnSearch.IsTextShow = false;
            btnSearch.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "search.jpg";
            btnSearch.MouseEnter += new EventHandler(button_MouseEnter);
            btnSearch.MouseLeave += new EventHandler(button_MouseLeave);
            btnSearch.MouseUp += new MouseEventHandler(button_MouseUp);
            btnSearch.MouseDown += new MouseEventHandler(button_MouseDown);
            Controls.Add(btnSearch);
            #endregion

            #region 族浏览UI
            // Both views are added to the form's Controls with the same rectangle ptUIFB/szUIFB;
            // visibility alone decides which one the user sees.
            uiFamilyBrowsing = new FamilyBrowsingUI(Controls, ptUIFB, szUIFB);
            uiFamilyBrowsing.ShowMode = FamilyBrowsingUI.Mode.Rough;
            uiFamilyBrowsing.RefreshAll();

            uiFamilyValueEvaluation = new FamilyValueEvaluationUI(Controls, ptUIFB, szUIFB);
            uiFamilyValueEvaluation.Visible = false;
            // Double-clicking an item in the evaluation view opens that family's detail in the
            // browsing view through doubleClick.
            uiFamilyValueEvaluation.DoubleClick = new EventHandler(doubleClick);
            uiFamilyValueEvaluation.RefreshAll();
            #endregion

            #region 退出、设置、最小化按钮
            btnExit = new MyButton(20, 20);
            btnExit.MyFont = new Font("微软雅黑", 8, FontStyle.Regular);
            btnExit.Location = ptE;
            btnExit.Size = szE;
            btnExit.MyText = "X";
            btnExit.IsTextShow = false;
            btnExit.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "exit.jpg";
            btnExit.MouseEnter += new EventHandler(button_MouseEnter);
            btnExit.MouseLeave += new EventHandler(button_MouseLeave);
            btnExit.MouseUp += new MouseEventHandler(button_MouseUp);
            btnExit.MouseDown += new MouseEventHandler(button_MouseDown);
            Controls.Add(btnExit);

            btnSet = new MyButton(20, 20);
            btnSet.MyFont = new Font("微软雅黑", 8, FontStyle.Regular);
            btnSet.Location = ptS;
            btnSet.Size = szS;
            btnSet.MyText = "Set";
            btnSet.IsTextShow = false;
            btnSet.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "set.jpg";
            btnSet.MouseEnter += new EventHandler(button_MouseEnter);
            btnSet.MouseLeave += new EventHandler(button_MouseLeave);
            btnSet.MouseUp += new MouseEventHandler(button_MouseUp);
            btnSet.MouseDown += new MouseEventHandler(button_MouseDown);
            Controls.Add(btnSet);

            btnMin = new MyButton(20, 20);
            btnMin.MyFont = new Font("微软雅黑", 8, FontStyle.Regular);
            btnMin.Location = ptM;
            btnMin.Size = szM;
            btnMin.MyText = "Min";
            btnMin.IsTextShow = false;
            btnMin.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "min.jpg";
            btnMin.MouseEnter += new EventHandler(button_MouseEnter);
            btnMin.MouseLeave += new EventHandler(button_MouseLeave);
            btnMin.MouseUp += new MouseEventHandler(button_MouseUp);
            btnMin.MouseDown += new MouseEventHandler(button_MouseDown);
            Controls.Add(btnMin);
            #endregion

            // Recommended families are refreshed only after both views exist.
            FamilyRecommendCtrl.Instance.RefreshData();

            // Applies a ShowState requested before the form was shown, then clears it so
            // MainForm_Paint does not repeat the switch.
            if (ssState == ENShowState.BrowsingState)
            {
                InitBrowsingState();
            }

            if (ssState == ENShowState.ValueEvaluationState)
            {
                InitValueEvaluationState();
            }
            ssState = ENShowState.NoneState;
        }

        /// <summary>
        /// Enter with an empty box does nothing; other keys pass through to the text box.
        /// </summary>
        private void TbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && tbSearch.Text.Length > 0)
            {
                InitBrowsingState();
                // Enter with non-empty text loads page 1 of the search results. The browsing view
                // is shown in Rough mode before the data arrives.
                FamilyBriefCtrl.Instance.RefreshData(tbSearch.Text, "", 1, FamilyBriefCtrl.StoreStyle.BySearch);
            }
        }

        /// <summary>
        /// Opens one family in detail mode from an item double-clicked in a list. The sender may be
        /// a WaitingUI, MyLabel or MyPictureBox; its Father's Name picks the list and its index
        /// picks the entry. Any other sender leaves the name empty, so pFamily stays null and
        /// nothing changes.
        /// </summary>
        private void doubleClick(object sender, EventArgs e)
        {
            string fatherName = "";
            int nIndex = 0;

            WaitingUI wui = sender as WaitingUI;
            if (wui != null)
            {
                fatherName = wui.Father.Name;
                nIndex = wui.Index;
            }

            MyLabel ml = sender as MyLabel;
            if (ml != null)
            {
                fatherName = ml.Father.Name;
                nIndex = ml.Index;
            }

            // MyPictureBox exposes its position as MyIndex rather than Index.
            MyPictureBox pb = sender as MyPictureBox;
            if (pb != null)
            {
                fatherName = pb.Father.Name;
                nIndex = pb.MyIndex;
            }

            Family pFamily = null;

            // The parent container's Name selects the data list: central area, latest
            // recommendations or same-category list; the index must be valid for that list.
            switch (fatherName)
            {
                case "中央显示区": pFamily = FamilyBriefCtrl.Instance.Familys[nIndex]; break;
                case "最新推荐": pFamily = FamilyRecommendCtrl.Instance.Familys[nIndex]; break;
                case "同族类库": pFamily = FamilySameCtrl.Instance.Familys[nIndex]; break;
            }

            // Inactive families are ignored. For an active one, the evaluation view is hidden, the
            // buttons are set to the browsing look, and the browsing view switches to Detailed
            // mode.
            if (pFamily != null && pFamily.IsActive)
            {
                uiFamilyValueEvaluation.Visible = false;
                uiFamilyValueEvaluation.RefreshAll();

                btnFamilyBrowsing.MyMode = MyButton.Mode.Selected;
                btnFamilyValueEvaluation.MyMode = MyButton.Mode.Normal;

                uiFamilyBrowsing.ShowMode = FamilyBrowsingUI.Mode.Detailed;
                uiFamilyBrowsing.Visible = true;
                // Same-category and detail data are loaded for the chosen family before RefreshAll
                // redraws the browsing view with them.
                FamilySameCtrl.Instance.RefreshData(pFamily.CategoryID, pFamily.OwnID, pFamily.BIMID);
                FamilyDetailCtrl.Instance.RefreshData(pFamily);

                uiFamilyBrowsing.RefreshAll();
            }
        }

        //拖动窗体
        private void form_MouseDown(object sender, MouseEventArgs e)
        {
            // Client coordinates at the press, consumed by form_MouseMove to drag the borderless
            // window.
            ptForm.X = e.X;
            ptForm.Y = e.Y;
        }

        private void form_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs on every move over the form surface, pressed or not, clearing the browsing
            // view's transient status.
            uiFamilyBrowsing.ClearStatus();

            if (e.Button == MouseButtons.Left)
            {
                // Example: pressed at (100, 10) inside the form, cursor now at screen (600, 300),
                // so Location becomes (500, 290) and the grab point stays under the cursor.
                Point p = Control.MousePosition;
                p.Offset(-ptForm.X, -ptForm.Y);
                Location = p;
            }
        }

        //绘制搜索框周围线条
        private void form_Paint(object sender, PaintEventArgs e)
        {
            // Dark strip 24 pixels high across the top, the same color as the username and login
            // label backgrounds, forming the title bar.
            Rectangle rt = new Rectangle(0, 0, this.ClientRectangle.Width, 24);
            SolidBrush sb = new SolidBrush(Color.FromArgb(43, 43, 43));
            e.Graphics.FillRectangle(sb, rt);

            Pen pen = new Pen(Color.FromArgb(228, 228, 228), 1);
            // Frame enclosing the search box and search button. With the default layout the box
            // starts at X 804 and the button is at (1052, 51) and 28x28, so the frame is (801, 50)
            // and 280x30.
            rt = new Rectangle(new Point(tbSearch.Location.X - 3, btnSearch.Location.Y - 1), new Size(btnSearch.Size.Width + tbSearch.Size.Width + 2, btnSearch.Size.Height + 2));
            e.Graphics.DrawRectangle(pen, rt);
            sb.Dispose();
            pen.Dispose();
        }
        #endregion

        #region 函数
        //计算并存储几何信息
        private void CalculateGeometryInformation()
        {
            // Content area starts at Y 106 and is 643 high, spanning the width minus both margins;
            // the other rectangles are chained from it and from the right edge.
            ptUIFB = new Point(nES, 106);
            szUIFB = new Size(Width - 2 * nES, 643);

            ptHZSL = new Point(nES, ptUIFB.Y - nESHZSLWithBelow);
            szHZSL = new Size(Size.Width - 2 * nES, 1);

            // Title buttons are 20x20, placed right to left with 2*nESBtn (4) between them; with
            // Width 1100 and nES 0, ptE.X is 1080, ptS.X 1056 and ptM.X 1032.
            ptE = new Point(Width - nES - 20, nES);
            szE = new Size(20, 20);

            ptS = new Point(ptE.X - nESBtn * 2 - 20, nES);
            szS = new Size(20, 20);

            ptM = new Point(ptS.X - nESBtn * 2 - 20, nES);
            szM = new Size(20, 20);

            // Login label is 45 wide with a further 41-pixel gap before the minimize button; with
            // ptM.X 1032 and nES 0 its X is 1032-6-45-41 = 940.
            ptLIO = new Point(ptM.X - nESBtn * 3 - 45 - 41, nES);
            szLIO = new Size(45, 20);

            // One-pixel-wide, 10-high line just left of the login label, shifted down 5 to sit
            // centered in the 20-high row.
            ptVTSL = new Point(ptLIO.X - nESVTSLWithLIO - 1, ptLIO.Y + 5);
            szVTSL = new Size(1, 10);

            // Username slot width follows the label: 200 for a user name, 50 for 注册 or while
            // lbUserName is not yet created; label_Click recomputes this after login changes.
            if (lbUserName != null && lbUserName.Text != "注册")
            {
                ptUN = new Point(ptVTSL.X - nESUNWithVTSL - 200 - 5, ptLIO.Y);
                szUN = new Size(200, 20);
            }
            else
            {
                ptUN = new Point(ptVTSL.X - nESUNWithVTSL - 50 - 5, ptLIO.Y);
                szUN = new Size(50, 20);
            }


            ptLogo = new Point(0, 0);
            // Logo is 192 wide and fills the height above the horizontal line minus its gap; with
            // the gap and nES 0 the logo is 192x106.
            szLogo = new Size(192, ptHZSL.Y - nESLogoWithHZSL);

            // Search button is 28x28, its right edge 20 pixels inside the end of the line and its
            // top 55 above it; with Width 1100 and nES 0 it sits at (1052, 51).
            ptBtnS = new Point(ptHZSL.X + szHZSL.Width - 28 - 20, ptHZSL.Y - 55);
            szBtnS = new Size(28, 28);

            // Text box 250 wide ends 2 pixels inside the button and is 4 lower to center in the
            // 28-high button; here X is 1052-248 = 804.
            ptTBS = new Point(ptBtnS.X - 250 + 2, ptBtnS.Y + 4);
            szTBS = new Size(250, 20);

            // Evaluation button sits to the left of the box: 804-2-80-20-2 = 700; the browsing
            // button then goes 82 further left at 618 but is only 48 wide.
            ptBtnFVE = new Point(ptTBS.X - nESBtnWithTB - 80 - 20 - 2, ptBtnS.Y);
            szBtnFVE = new Size(80, 30);

            ptBtnFB = new Point(ptBtnFVE.X - nESBtn - 80, ptBtnFVE.Y);
            szBtnFB = new Size(48, 30);
        }

        //刷新界面
        private void RefreshUI()
        {
            // Copies the stored geometry onto existing controls; it is only valid after
            // MainForm_Load created them, and both views are refreshed so they re-layout for their
            // new bounds.
            pbLogo.Location = ptLogo;
            pbLogo.Size = szLogo;

            pbVTSplitLine.Location = ptVTSL;
            pbVTSplitLine.Size = szVTSL;

            lbUserName.Location = ptUN;
            lbUserName.Size = szUN;

            btnFamilyBrowsing.Location = ptBtnFB;
            btnFamilyBrowsing.Size = szBtnFB;

            btnFamilyValueEvaluation.Location = ptBtnFVE;
            btnFamilyValueEvaluation.Size = szBtnFVE;

            tbSearch.Location = ptTBS;
            tbSearch.Size = szTBS;

            btnSearch.Location = ptBtnS;
            btnSearch.Size = szBtnS;

            uiFamilyBrowsing.Location = ptUIFB;
            uiFamilyBrowsing.Size = szUIFB;
            uiFamilyBrowsing.RefreshAll();

            uiFamilyValueEvaluation.Location = ptUIFB;
            uiFamilyValueEvaluation.Size = szUIFB;
            uiFamilyValueEvaluation.RefreshAll();

            btnExit.Location = ptE;
            btnExit.Size = szE;

            btnSet.Location = ptS;
            btnSet.Size = szS;

            btnMin.Location = ptM;
            btnMin.Size = szM;
        }

        //登录退出按钮和用户名事件
        private void label_Click(object sender, EventArgs e)
        {
            // Wired only to lbUserName and lbLogInOrOut, so the cast holds; the label's text
            // decides the action.
            Label pLabel = (Label)sender;
            if (pLabel.Equals(lbLogInOrOut))
            {
                if (pLabel.Text == "退出")
                {
                    // Labels are reset only if Logout actually cleared the token; the category
                    // list is refreshed either way.
                    UserCtrl.Instance.Logout();

                    if (UserCtrl.Instance.Token.Length == 0)
                    {
                        lbUserName.Text = "注册";
                        pLabel.Text = "登录";
                    }
                    uiFamilyBrowsing.RefreshCategoryList();
                }
                else
                {
                    // Modal login dialog; on return both labels are set from the token, whether or
                    // not the login succeeded.
                    LoginForm lf = new LoginForm();
                    lf.ShowInTaskbar = false;
                    lf.ShowDialog();

                    lbUserName.Text = (UserCtrl.Instance.Token.Length > 0) ? UserCtrl.Instance.Name : "注册";
                    pLabel.Text = (UserCtrl.Instance.Token.Length > 0) ? "退出" : "登录";
                    uiFamilyBrowsing.RefreshCategoryList();
                }
            }

            // Clicking the username while it shows 注册 starts registration; a logged-in name does
            // nothing.
            if (pLabel.Equals(lbUserName) && pLabel.Text == "注册")
            {
                UserCtrl.Instance.Register();
            }

            // Username width depends on its new text, so the layout is recomputed and reapplied
            // after every label click.
            CalculateGeometryInformation();
            RefreshUI();
        }

        //鼠标进入、离开Label的事件
        private void label_MouseEnter(object sender, EventArgs e)
        {
            Label pLabel = (Label)sender;
            // Only clickable labels get the hand cursor and hover font: the login/logout label and
            // a username showing 注册; a logged-in name just brightens.
            if (pLabel.Equals(lbLogInOrOut) || pLabel.Text == "注册")
            {
                pLabel.Cursor = Cursors.Hand;
                pLabel.Font = fontLabelHover;
                pLabel.ForeColor = Color.FromArgb(255, 255, 255);
            }
            else
            {
                pLabel.Cursor = Cursors.Arrow;
                pLabel.ForeColor = Color.FromArgb(255, 255, 255);
            }
        }

        private void label_MouseLeave(object sender, EventArgs e)
        {
            // Restores the cursor and the grey color set at creation.
            Label pLabel = (Label)sender;
            pLabel.Cursor = Cursors.Arrow;
            pLabel.ForeColor = Color.FromArgb(153, 153, 153);
        }

        //鼠标进入、离开按钮的事件
        private void button_MouseEnter(object sender, EventArgs e)
        {
            // Selected and Disable looks are left alone, so the active view's button keeps its
            // selected look under the pointer.
            MyButton pButton = (MyButton)sender;
            pButton.Cursor = Cursors.Hand;

            if (pButton.MyMode != MyButton.Mode.Selected && pButton.MyMode != MyButton.Mode.Disable)
            {
                pButton.MyMode = MyButton.Mode.HighLight;
            }
        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
            MyButton pButton = (MyButton)sender;
            pButton.Cursor = Cursors.Arrow;

            if (pButton.MyMode != MyButton.Mode.Selected && pButton.MyMode != MyButton.Mode.Disable)
            {
                pButton.MyMode = MyButton.Mode.Normal;
            }
        }

        /// <summary>
        /// Acts on a button release. MouseDown already showed the Selected look, so each branch
        /// resets it to Normal, except the view buttons, which Init*State keep Selected.
        /// </summary>
        private void button_MouseUp(object sender, EventArgs e)
        {
            MyButton pButton = (MyButton)sender;
            if (pButton.MyMode != MyButton.Mode.Disable)
            {
                // Release position in the button's own coordinates; for a 28x28 button a release
                // at (30, 5) is outside and cancels the press.
                Point pt = pButton.PointToClient(MousePosition);
                if (pt.X < 0 || pt.Y < 0 || pt.X > pButton.Size.Width || pt.Y > pButton.Size.Height)
                {
                    // Released outside: the press is cancelled; a view button stays selected only
                    // while its view is shown.
                    pButton.MyMode = (pButton == btnFamilyBrowsing && uiFamilyBrowsing.Visible) || (pButton == btnFamilyValueEvaluation && uiFamilyValueEvaluation.Visible)
                        ? MyButton.Mode.Selected : MyButton.Mode.Normal;
                    return;
                }

                switch (pButton.MyText)
                {
                    case "族价值测评":
                        {
                            InitValueEvaluationState();

                            break;
                        }
                    case "族浏览":
                        {
                            InitBrowsingState();

                            break;
                        }
                    // Hides instead of closing, so Instance keeps the form and its controls for
                    // the next show; the button is reset first so it looks normal when shown
                    // again.
                    case "X":
                        {
                            pButton.MyMode = MyButton.Mode.Normal;
                            Hide();

                            try
                            {
                                // End time as a 14-digit local timestamp, the same format posted
                                // for the session.
                                SystemInfo.Instance.EndTime = DateTime.Now.ToString("yyyyMMddHHmmss");

                                string sPostData = "{\"channel\":\"" + SystemInfo.Instance.Channel
                                            + "\",\"ip\":\"" + SystemInfo.Instance.IP
                                            + "\",\"operation\":\"Use\",\"startTime\":\"" + SystemInfo.Instance.StartTime
                                            + "\",\"endTime\":\"" + SystemInfo.Instance.EndTime + "\"}";
                                // Usage report posted after hiding; any exception is swallowed so
                                // a failed report never stops the hide.
                                Http.Post(SystemInfo.Instance.RestServerURL + "report/plugin.json", sPostData, "BIM002", Encoding.Default);
                            }
                            catch (Exception)
                            {
                            }

                            break;
                        }
                    case "Search":
                        {
                            // Same search path as pressing Enter in the box; an empty box only
                            // resets the button.
                            pButton.MyMode = MyButton.Mode.Normal;

                            if (tbSearch.Text.Length > 0)
                            {
                                InitBrowsingState();
                                FamilyBriefCtrl.Instance.RefreshData(tbSearch.Text, "", 1, FamilyBriefCtrl.StoreStyle.BySearch);
                            }

                            break;
                        }
                    case "Set":
                        {
                            pButton.MyMode = MyButton.Mode.Normal;

                            // Modal settings dialog; the main form waits until it closes.
                            SettingForm sf = new SettingForm();
                            sf.ShowInTaskbar = false;
                            sf.ShowDialog();

                            break;
                        }
                    case "Min":
                        {
                            pButton.MyMode = MyButton.Mode.Normal;

                            WindowState = FormWindowState.Minimized;

                            break;
                        }
                    default:
                        pButton.MyMode = MyButton.Mode.Normal;
                        break;
                }
            }
        }

        /// <summary>
        /// Pressed look for every enabled button; button_MouseUp decides the final look.
        /// </summary>
        private void button_MouseDown(object sender, EventArgs e)
        {
            MyButton pButton = (MyButton)sender;
            if (pButton.MyMode != MyButton.Mode.Disable)
            {
                pButton.MyMode = MyButton.Mode.Selected;
            }
        }

        //初始化价值评价状态
        public void InitValueEvaluationState()
        {
            // Shows the evaluation view. The browsing button is cleared unless disabled, and the
            // browsing view is hidden and redrawn only if it was visible; the evaluation view is
            // then shown and refreshed.
            btnFamilyValueEvaluation.MyMode = MyButton.Mode.Selected;

            if (btnFamilyBrowsing.MyMode != MyButton.Mode.Disable)
            {
                btnFamilyBrowsing.MyMode = MyButton.Mode.Normal;
            }

            if (uiFamilyBrowsing.Visible)
            {
                uiFamilyBrowsing.Visible = false;
                uiFamilyBrowsing.RefreshAll();
            }
            uiFamilyValueEvaluation.Visible = true;
            uiFamilyValueEvaluation.RefreshAll();
        }

        //初始化族浏览状态
        private void InitBrowsingState()
        {
            // Mirror of InitValueEvaluationState that also forces Rough mode, leaving any Detailed
            // view opened by doubleClick.
            btnFamilyBrowsing.MyMode = MyButton.Mode.Selected;

            if (btnFamilyValueEvaluation.MyMode != MyButton.Mode.Disable)
            {
                btnFamilyValueEvaluation.MyMode = MyButton.Mode.Normal;
            }

            if (uiFamilyValueEvaluation.Visible)
            {
                uiFamilyValueEvaluation.Visible = false;
                uiFamilyValueEvaluation.RefreshAll();
            }
            uiFamilyBrowsing.Visible = true;
            uiFamilyBrowsing.ShowMode = FamilyBrowsingUI.Mode.Rough;
            uiFamilyBrowsing.RefreshAll();
        }

        //主界面提示
        private void showMessage(String sMsg)
        {
            // Shows a message box on the UI thread; from another thread it re-invokes itself
            // through Instance, and any exception is swallowed.
            try
            {
                if (this.InvokeRequired)
                {
                    DelegateRefresh dr = new DelegateRefresh();
                    dr.showMsg = showMessage;
                    Instance.Invoke(dr.showMsg, new object[] { sMsg });
                }
                else
                {
                    MessageBox.Show(sMsg, "提示");
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Disposes the components container when disposing; the controls created in Load belong to
        /// Controls and are released by base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 禁止
        /// <summary>
        /// Borderless window, so the drag handlers, the painted title strip and the X/Set/Min
        /// buttons stand in for the system frame.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // MainForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(1100, 750);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "MainForm";
            this.Text = "MainForm";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MainForm_Paint);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Picks up a ShowState assigned after Load on the next paint; on any exception the state
        /// is still cleared so a failing switch is not retried on every repaint.
        /// </summary>
        private void MainForm_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (ssState == ENShowState.BrowsingState)
                {
                    InitBrowsingState();
                }

                if (ssState == ENShowState.ValueEvaluationState)
                {
                    InitValueEvaluationState();
                }
                ssState = ENShowState.NoneState;
            }
            catch (Exception)
            {
                ssState = ENShowState.NoneState;
            }
        }
        #endregion
    }
}
