/*
 * Builds and lays out a detail panel for one family library entry: a picture area on the left, and
 * a right column with name, price, two action buttons and a download note. Below them sit a
 * two-row description grid and a same-family list. Callers set data through the properties, which
 * only store values or pass them on to the picture area. They then call RefreshAll, which
 * recomputes every rectangle from the panel size and repositions and refills the children on the
 * UI thread. The constructor registers this object with FamilyDetailCtrl and the same-family list
 * with FamilySameCtrl.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    /// <summary>
    /// Owns its panel and every child control; each child's rectangle lives in a pt/sz field pair
    /// that CalculateGeometryInformation writes and the constructor and RefreshUI read.
    /// </summary>
    class FamilyBrowsingDetailedUI
    {
        #region Control Varible
        /// <summary>
        /// Container for all child controls; its location and size come from ptPL and szPL and are
        /// reapplied on each refresh.
        /// </summary>
        Panel pl;
        PictureShowListUI psluiPicShowList;
        MyLabel lbFamilyName;//族库名称
        MyLabel lbPrice;//价格
        MyButton btnCustomizedLib;//我要定制
        MyButton btnDownload;// 下载
        PictureBox pbDownloadNote;
        Label lbComponentBriefName;//构件说明
        ListView lvComponentBrief;//构件说明
        PictureBox pbSplitLine;
        Label lbSameFamilyLibTitle;//同类族库
        FamilyBriefUI fbuiSameFamilyLib;
        /// <summary>
        /// Borderless box laid over a clicked note cell so its text can be selected; it starts
        /// hidden and is hidden and cleared again when it loses focus.
        /// </summary>
        TextBox tbSelect;
        // One font for every cell of the description grid.
        static readonly Font fontBrief = new Font("微软雅黑", 10f, FontStyle.Regular);
        #endregion

        #region Geometry Variable
        /// <summary>
        /// Outer margin around the picture area and grid; it has no initializer and nothing in this
        /// class assigns it, so it is 0.
        /// </summary>
        int nES;//控件间隔整数
        /// <summary>
        /// Gap between the same-family title and list; also never assigned, so the list sits
        /// directly under the title.
        /// </summary>
        int nESSFLTWithSFL;//同类族库和同类族库TITLE间距
        /// <summary>
        /// Horizontal gap between the picture area and the right-hand column.
        /// </summary>
        int nESPSLWithFN = 20;
        int nESFNWithSL = 3;
        int nESSLWithP = 2;
        int nESPWithCL = 10;
        int nESCLWithD = 5;
        int nESDWithDNN = 10;
        /// <summary>
        /// Vertical gap between the bottom of the picture area and the description label.
        /// </summary>
        int nESPSLWithCBN = 30;
        int nESCBWithSFLT = 10;

        /// <summary>
        /// Share of the usable width given to the picture area; the right column is derived from it
        /// and comes out at one third of the picture width.
        /// </summary>
        float fHZPSLShare = .75f;//水平方向div图片所占比例
        /// <summary>
        /// Half of the height left after the fixed vertical gaps goes to the picture area (plus 5
        /// pixels).
        /// </summary>
        float fVTPSLShare = .5f;//垂直方向div图片所占比例
        float fVTCBShare = 0.15f;//垂直方向div构件说明所占比例

        /// <summary>
        /// Each pt/sz pair below is one child's rectangle in panel coordinates.
        /// </summary>
        Point ptPL;
        Point ptPSL;//PictureShowList 图片显示部分
        Point ptSFLT;//同类族库标题
        Point ptSFL;//同类族库
        Point ptFN;//Family Name 名称
        Point ptP;//Price 价格
        Point ptCL;//CustomizedLiberary  定制
        Point ptD;//Download  下载
        Point ptDN;//Download Note 下载说明
        Point ptCBN;//Component Brief Name    构建说明
        Point ptCB;//Component Brief 构件说明
        Point ptSL;

        Size szPL;
        Size szPSL;
        Size szSFLT;
        Size szSFL;
        Size szFN;
        Size szP;
        Size szCL;
        Size szD;
        Size szDN;
        Size szCBN;
        Size szCB;
        Size szSL;
        #endregion

        #region Data Varibles
        string strPrice;
        /// <summary>
        /// Description entries; an empty list disables both buttons, and each entry fills one title
        /// cell and one note cell of the grid.
        /// </summary>
        List<KeyValue> listComponentBrief = new List<KeyValue>();
        string strName;//族库名称
        #endregion

        #region Public Function
        /// <summary>
        /// Creates the panel at ptPos with the given size, builds all children inside it, and adds
        /// the panel to fatherC only once they all exist.
        /// </summary>
        public FamilyBrowsingDetailedUI(Control.ControlCollection fatherC, Point ptPos, Size size)
        {
            pl = new Panel();
            pl.Location = ptPL = ptPos;
            pl.BackColor = Color.FromArgb(245, 245, 245);
            pl.BorderStyle = BorderStyle.None;
            pl.Size = szPL = size;
            pl.MouseMove += all_MouseMove;
            pl.Paint += pl_Paint;

            // Must run before any child below is created, since each one is placed from the pt/sz
            // fields filled here.
            CalculateGeometryInformation();

            FamilyDetailCtrl.Instance.FBDUI = this;

            psluiPicShowList = new PictureShowListUI(pl.Controls, ptPSL, szPSL, 3);

            lbSameFamilyLibTitle = new Label();
            lbSameFamilyLibTitle.Text = "同类族库";
            lbSameFamilyLibTitle.Location = ptSFLT;
            lbSameFamilyLibTitle.Font = new Font("Arial", 10f, FontStyle.Bold);
            lbSameFamilyLibTitle.Size = szSFLT;
            lbSameFamilyLibTitle.ForeColor = Color.FromArgb(0, 0, 0);
            lbSameFamilyLibTitle.BackColor = Color.White;
            lbSameFamilyLibTitle.TextAlign = ContentAlignment.TopLeft;
            lbSameFamilyLibTitle.BorderStyle = BorderStyle.None;
            lbSameFamilyLibTitle.MouseMove += all_MouseMove;
            pl.Controls.Add(lbSameFamilyLibTitle);

            fbuiSameFamilyLib = new FamilyBriefUI(pl.Controls, ptSFL, szSFL, 1, 5, 0, 0);
            fbuiSameFamilyLib.Name = "同族类库";
            fbuiSameFamilyLib.ResetAllFont(new Font("Arial", 9f, FontStyle.Regular));
            fbuiSameFamilyLib.RefreshAll();
            FamilySameCtrl.Instance.SameUI=fbuiSameFamilyLib;

            lbFamilyName = new MyLabel();
            lbFamilyName.MyText = "";
            lbFamilyName.Location = ptFN;
            lbFamilyName.Font = new Font("Arial", 12f, FontStyle.Bold);
            lbFamilyName.Size = szFN;
            lbFamilyName.ForeColor = Color.FromArgb(0, 0, 0);
            lbFamilyName.BackColor = Color.FromArgb(255, 255, 255);
            lbFamilyName.MyMode = MyLabel.Mode.Middle;
            lbFamilyName.BorderStyle = BorderStyle.None;
            lbFamilyName.MyStyle = MyLabel.Style.Normal;
            lbFamilyName.MouseMove += all_MouseMove;
            lbFamilyName.RefreshAll();
            pl.Controls.Add(lbFamilyName);

            lbPrice = new MyLabel();
            lbPrice.MyText = "";
            lbPrice.Location = ptP;
            lbPrice.Font = new Font("Arial", 10f, FontStyle.Regular);
            lbPrice.Size = szP;
            lbPrice.ForeColor = Color.FromArgb(0, 0, 0);
            lbPrice.MyMode = MyLabel.Mode.Middle;
            lbPrice.BorderStyle = BorderStyle.None;
            lbPrice.HighlightColor = Color.FromArgb(255, 121, 0);
            lbPrice.BackColor = Color.FromArgb(255, 255, 255);
            lbPrice.MyStyle = MyLabel.Style.PriceHighlight;
            lbPrice.MouseMove += all_MouseMove;
            lbPrice.RefreshAll();
            pl.Controls.Add(lbPrice);

            btnCustomizedLib = new MyButton(140, 35);
            btnCustomizedLib.MyFont = new Font("Arial", 10f, FontStyle.Regular);
            btnCustomizedLib.Size = szCL;
            btnCustomizedLib.Location = ptCL;
            btnCustomizedLib.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "同类族定制.png";
            btnCustomizedLib.MyText = "";
            // button_MouseUp dispatches on Name, so this string must match its case label exactly.
            btnCustomizedLib.Name = "同类族定制";
            btnCustomizedLib.IsTextShow = false;
            btnCustomizedLib.MouseEnter += button_MouseEnter;
            btnCustomizedLib.MouseLeave += button_MouseLeave;
            btnCustomizedLib.MouseUp += new MouseEventHandler(button_MouseUp);
            btnCustomizedLib.MouseDown += button_MouseDown;
            btnCustomizedLib.MouseMove += all_MouseMove;
            pl.Controls.Add(btnCustomizedLib);

            btnDownload = new MyButton(140, 35);
            btnDownload.MyFont = new Font("Arial", 10f, FontStyle.Regular);
            btnDownload.Size = szD;
            btnDownload.Location = ptD;
            btnDownload.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "下载.png";
            // Must match the download case label in button_MouseUp.
            btnDownload.Name = "下载";
            btnDownload.MyText = "";
            btnDownload.IsTextShow = false;
            btnDownload.MouseEnter += button_MouseEnter;
            btnDownload.MouseLeave += button_MouseLeave;
            btnDownload.MouseUp += new MouseEventHandler(button_MouseUp);
            btnDownload.MouseDown += button_MouseDown;
            btnDownload.MouseMove += all_MouseMove;
            pl.Controls.Add(btnDownload);

            pbDownloadNote = new PictureBox();
            pbDownloadNote.Location = ptDN;
            pbDownloadNote.Size = szDN;
            pbDownloadNote.SizeMode = PictureBoxSizeMode.StretchImage;
            pbDownloadNote.BorderStyle = BorderStyle.None;
            pbDownloadNote.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "下载说明.png");
            pl.Controls.Add(pbDownloadNote);

            lbComponentBriefName = new Label();
            lbComponentBriefName.Text = "构件说明";
            lbComponentBriefName.Location = ptCBN;
            lbComponentBriefName.Font = new Font("Arial", 10f, FontStyle.Bold);
            lbComponentBriefName.Size = szCBN;
            lbComponentBriefName.ForeColor = Color.FromArgb(0, 0, 0);
            lbComponentBriefName.BackColor = Color.White;
            lbComponentBriefName.TextAlign = ContentAlignment.TopLeft;
            lbComponentBriefName.BorderStyle = BorderStyle.None;
            lbComponentBriefName.MouseMove += all_MouseMove;
            pl.Controls.Add(lbComponentBriefName);

            lvComponentBrief = new ListView();
            lvComponentBrief.View = View.Details;
            lvComponentBrief.Location = ptCB;
            lvComponentBrief.Size = szCB;
            lvComponentBrief.ForeColor = Color.FromArgb(51, 51, 51);
            lvComponentBrief.BackColor = Color.FromArgb(255, 255, 255);
            lvComponentBrief.Font = new Font("微软雅黑", 9f, FontStyle.Regular);
            lvComponentBrief.GridLines = false;
            lvComponentBrief.BorderStyle = BorderStyle.None;
            lvComponentBrief.HeaderStyle = ColumnHeaderStyle.None;
            // Column 0 has width 0, hiding each row's item text. Columns 1, 3, 5 and 7 hold
            // 100-pixel centred titles; columns 2, 4, 6 and 8 hold notes, whose width RefreshUI
            // sets.
            lvComponentBrief.Columns.Add("1", 0);
            lvComponentBrief.Columns.Add("2", 100, HorizontalAlignment.Center);
            lvComponentBrief.Columns.Add("3");
            lvComponentBrief.Columns.Add("4", 100, HorizontalAlignment.Center);
            lvComponentBrief.Columns.Add("5");
            lvComponentBrief.Columns.Add("6", 100, HorizontalAlignment.Center);
            lvComponentBrief.Columns.Add("7");
            lvComponentBrief.Columns.Add("8", 100, HorizontalAlignment.Center);
            lvComponentBrief.Columns.Add("9");
            lvComponentBrief.MouseDown += LvComponentBrief_MouseDown;
            // No images are ever added; the list is assigned only for its 1x20 image size.
            ImageList imageList = new ImageList();
            imageList.ImageSize = new Size(1, 20);
            lvComponentBrief.SmallImageList = imageList;
            pl.Controls.Add(lvComponentBrief);

            tbSelect = new TextBox();
            // AutoSize off lets the box take the full cell height set in the click handler.
            tbSelect.AutoSize = false;
            tbSelect.BorderStyle = BorderStyle.None;
            tbSelect.TextAlign = HorizontalAlignment.Left;
            tbSelect.Font = new Font("微软雅黑", 10f, FontStyle.Regular);
            tbSelect.Visible = false;
            tbSelect.LostFocus += TbSelect_LostFocus;
            pl.Controls.Add(tbSelect);

            pbSplitLine = new PictureBox();
            pbSplitLine.Location = ptSL;
            pbSplitLine.Size = szSL;
            pbSplitLine.SizeMode = PictureBoxSizeMode.StretchImage;
            pbSplitLine.BorderStyle = BorderStyle.None;
            pbSplitLine.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "Split.jpg");
            pl.Controls.Add(pbSplitLine);
            
            fatherC.Add(pl);
        }

        private void TbSelect_LostFocus(object sender, EventArgs e)
        {
            tbSelect.Visible = false;
            tbSelect.Text = "";
        }

        /// <summary>
        /// Maps a click to a grid cell and, only for note cells, lays tbSelect over it with that
        /// note's text; clicks on titles, missing cells or past the last column do nothing. Text
        /// typed in the box is not written back to the grid or to listComponentBrief.
        /// </summary>
        private void LvComponentBrief_MouseDown(object sender, MouseEventArgs e)
        {
            lvComponentBrief.PointToClient(new Point(e.X, e.Y));
            // Row heights come from the 1x20 ImageList, so two rows fit in the 42-pixel list
            // height. A row or cell that does not exist, for example with four or fewer entries
            // and a click in the lower half, gives no subitem.
            int index = e.Y <= lvComponentBrief.Size.Height / 2 ? 0 : 1;
            // itemIndex is a subitem index; subitem 0 is the hidden item text, so counting starts
            // at the first title.
            int itemIndex = 1;
            // All titles share column 1's width and all notes share column 2's, because RefreshUI
            // gives every note column the same width.
            int width0 = lvComponentBrief.Columns[1].Width;
            int width1 = lvComponentBrief.Columns[2].Width;
            int X = e.X;
            // Each pass steps over one title and one note. With widths 100 and 95, X = 150 passes
            // the title (itemIndex 2, X = 50) and stops in the first note; X = 50 stops at once on
            // title 1. Past all eight columns itemIndex ends at 9, which is odd and ignored.
            for (int i = 0; i < 4; i++)
            {
                if (X <= width0) { break; }
                itemIndex++;
                X -= width0;
                if (X <= width1) { break; }
                itemIndex++;
                X -= width1;
            }
            // Even subitem indexes are note cells, odd ones title cells.
            if (itemIndex % 2 == 0)
            {
                // Guards against a second row that does not exist and against a short last row.
                ListViewItem.ListViewSubItem subItem = index < lvComponentBrief.Items.Count && itemIndex < lvComponentBrief.Items[index].SubItems.Count
                    ? lvComponentBrief.Items[index].SubItems[itemIndex] : null;
                if (null != subItem)
                {
                    Rectangle rc = subItem.Bounds;
                    // Subitem bounds are relative to the list view, so its location is added to
                    // get panel coordinates; the box is inset 5 pixels on each side.
                    tbSelect.Location = new Point(lvComponentBrief.Location.X +
                                                  rc.X + 5, lvComponentBrief.Location.Y + rc.Y);
                    tbSelect.Size = new Size(rc.Width - 10, rc.Height);
                    tbSelect.Text = subItem.Text;
                    // Controls added later sit lower in z-order, so without this the list view,
                    // added earlier, would cover the box.
                    tbSelect.BringToFront();
                    tbSelect.Visible = true;
                }
            }
        }

        /// <summary>
        /// Called off the UI thread, it re-enters itself through MainForm.Instance.Invoke, which
        /// blocks until the UI thread has run it. On the UI thread it recomputes geometry from szPL
        /// and reapplies it. Any exception is swallowed, so a failure part-way leaves the controls
        /// as far as they got.
        /// </summary>
        public void RefreshAll()
        {
            try
            {
                if (pl.InvokeRequired)
                {
                    DelegateRefresh dr = new DelegateRefresh();
                    dr.mainThread = new DelegateRefresh.refreshDelegate(RefreshAll);
                    MainForm.Instance.Invoke(dr.mainThread);
                }
                else
                {
                    CalculateGeometryInformation();
                    RefreshUI();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Inner Function
        /// <summary>
        /// Derives every rectangle from szPL in dependency order. For an 800x600 panel the picture
        /// area is 585x285 (780 x 0.75 by 560 x 0.5 + 5), and the right column starts at x 605 and
        /// is 195 wide. The same-family list starts at y 404 with height 196, reaching the panel
        /// bottom exactly.
        /// </summary>
        private void CalculateGeometryInformation()
        {
            ptPSL = new Point(nES, nES);
            szPSL = new Size((int)((szPL.Width - 2 * nES - nESPSLWithFN) * fHZPSLShare), (int)((szPL.Height - 2 * nES - nESPSLWithCBN  - nESCBWithSFLT - nESSFLTWithSFL) * fVTPSLShare) + 5);
            // Clamped before the right column is derived, so the right column also grows from the
            // clamped width.
            if (szPSL.Width <= 150) { szPSL.Width = 150; }

            ptFN = new Point(ptPSL.X + szPSL.Width + nESPSLWithFN, ptPSL.Y );
            // szPSL.Width / 0.75 - szPSL.Width is one third of the picture width; at the 150
            // minimum that is 50, so the 104 floor applies.
            szFN = new Size((int)(szPSL.Width / fHZPSLShare - szPSL.Width), 35);
            if (szFN.Width < 104) { szFN.Width = 104; }

            ptSL = new Point(ptFN.X + 10, ptFN.Y + nESFNWithSL + szFN.Height);
            szSL = new Size(szFN.Width - 20, 1);

            ptP = new Point(ptSL.X, ptSL.Y + nESSLWithP + szSL.Height);
            szP = new Size(szSL.Width, 33);

            // Centres the 140-pixel buttons in the right column.
            ptCL = new Point(ptFN.X + szFN.Width / 2 - 140 / 2 , ptP.Y + nESPWithCL + szP.Height);
            szCL = new Size(140, 35);

            ptD = new Point(ptCL.X, ptCL.Y + nESCLWithD + szCL.Height);
            szD = new Size(140, 35);

            // Sits 7 pixels below the download button and spans the column less one pixel on each
            // side.
            ptDN = new Point(ptFN.X + 1, ptD.Y + nESCLWithD + szD.Height + 2);
            szDN = new Size(szFN.Width - 2, 123);

            ptCBN = new Point(ptPSL.X + 2, ptPSL.Y + nESPSLWithCBN + szPSL.Height);
            szCBN = new Size(100, 19);

            ptCB = new Point(ptCBN.X - 2, ptCBN.Y + szCBN.Height);
            // Spans the full width less the margins; the fixed 42-pixel height holds two 20-pixel
            // rows.
            szCB = new Size(szPL.Width - 2 * nES, 42);

            ptSFLT = new Point(ptCB.X + 1, ptCB.Y + nESCBWithSFLT +  szCB.Height );
            szSFLT = new Size(100, 18);

            ptSFL = new Point(ptSFLT.X - 1, ptSFLT.Y + nESSFLTWithSFL + szSFLT.Height);
            // The panel height minus everything above; with the picture at half the remaining
            // height this works out to H/2 - 104, e.g. 196 for H = 600.
            szSFL = new Size(szCB.Width, szPL.Height - 2 * nES - szPSL.Height - szCBN.Height - szCB.Height - szSFLT.Height - nESPSLWithCBN  - nESCBWithSFLT - nESSFLTWithSFL);
        }

        /// <summary>
        /// Applies the rectangles and pushes the stored data into the children; the grid is rebuilt
        /// from listComponentBrief on every call.
        /// </summary>
        private void RefreshUI()
        {
            pl.Location = ptPL;
            pl.Size = szPL;

            psluiPicShowList.RefreshAll();

            lbSameFamilyLibTitle.Location = ptSFLT;
            lbSameFamilyLibTitle.Size = szSFLT;

            fbuiSameFamilyLib.RefreshAll();

            lbFamilyName.Location = ptFN;
            lbFamilyName.Size = szFN;
            // Name and price reach the labels only here, so setting those properties shows nothing
            // until RefreshAll.
            lbFamilyName.MyText = strName;
            lbFamilyName.RefreshAll();

            lbPrice.Location = ptP;
            lbPrice.Size = szP;
            lbPrice.MyText = strPrice;
            lbPrice.RefreshAll();

            btnCustomizedLib.Location = ptCL;
            btnCustomizedLib.Size = szCL;
            // Overrides any hover or pressed mode left by the mouse handlers: both buttons return
            // to Normal, or to Disable while there are no entries.
            btnCustomizedLib.MyMode = listComponentBrief.Count > 0 ? MyButton.Mode.Normal : MyButton.Mode.Disable;
            btnCustomizedLib.Invalidate();

            btnDownload.Location = ptD;
            btnDownload.Size = szD;
            btnDownload.MyMode = btnCustomizedLib.MyMode;
            btnDownload.Invalidate();

            pbDownloadNote.Location = ptDN;
            pbDownloadNote.Size = szDN;

            lvComponentBrief.Location = ptCB;
            lvComponentBrief.Size = szCB;
            // BeginUpdate/EndUpdate suspend drawing while rows are cleared and rebuilt.
            lvComponentBrief.BeginUpdate();
            lvComponentBrief.Items.Clear();
            int index = 0;
            ListViewItem lvi = null;
            foreach (KeyValue qs in listComponentBrief)
            {
                // Four entries per row: entry 0 opens row 0 and entry 4 opens row 1, with the
                // entry index as the hidden item text. With six entries, row 1 has subitems only
                // up to index 4.
                if (index % 4 == 0)
                {
                    lvi = lvComponentBrief.Items.Add(index.ToString());
                    // Needed so the per-subitem colours and font below are used instead of the
                    // item's style.
                    lvi.UseItemStyleForSubItems = false;
                }
                // Title cell on light grey, then note cell on white.
                lvi.SubItems.Add(qs.Title, Color.FromArgb(51, 51, 51), Color.FromArgb(235, 235, 235), fontBrief);
                lvi.SubItems.Add(qs.Note, Color.FromArgb(102, 102, 102), Color.White, fontBrief);
                index++;
            }
            // Note columns share what is left after the four 100-pixel title columns and an
            // 18-pixel reserve; for an 800-pixel grid each is (800 - 400 - 18) / 4 = 95.
            int width = (lvComponentBrief.Size.Width - lvComponentBrief.Columns[1].Width - lvComponentBrief.Columns[3].Width - lvComponentBrief.Columns[5].Width - lvComponentBrief.Columns[7].Width - 18) / 4;
            lvComponentBrief.Columns[2].Width = width;
            lvComponentBrief.Columns[4].Width = width;
            lvComponentBrief.Columns[6].Width = width;
            lvComponentBrief.Columns[8].Width = width;
            lvComponentBrief.EndUpdate();

            pbSplitLine.Location = ptSL;
            pbSplitLine.Size = szSL;
        }
        #endregion

        #region
        /// <summary>
        /// Wired to the panel, the labels and both buttons, but not to the grid, the two pictures
        /// or the overlay box.
        /// </summary>
        private void all_MouseMove(object sender, EventArgs e)
        {
            fbuiSameFamilyLib.HoverOldIndex = -1;
        }
        /// <summary>
        /// Hover changes mode only for buttons that are neither pressed nor disabled; the hand
        /// cursor is set for disabled ones too.
        /// </summary>
        private void button_MouseEnter(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;
            b.Cursor = Cursors.Hand;
            if (b.MyMode != MyButton.Mode.Selected && b.MyMode != MyButton.Mode.Disable)
            {
                b.MyMode = MyButton.Mode.HighLight;
            }

        }

        private void button_MouseLeave(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;
            b.Cursor = Cursors.Arrow;
            if (b.MyMode != MyButton.Mode.Selected && b.MyMode != MyButton.Mode.Disable)
            {
                b.MyMode = MyButton.Mode.Normal;
            }
        }

        /// <summary>
        /// Disabled buttons ignore the release; others go back to HighLight, and the action runs
        /// only if the pointer is still inside the button.
        /// </summary>
        private void button_MouseUp(object sender, EventArgs e)
        {
            MyButton btn = (MyButton)sender;
            if (btn.MyMode == MyButton.Mode.Disable)
            {
                return;
            }
            btn.MyMode = MyButton.Mode.HighLight;

            // A release outside the button cancels the action.
            Point ptCursor = btn.PointToClient(Cursor.Position);
            if (ptCursor.X < 0 || ptCursor.Y < 0 || ptCursor.X > btn.Size.Width || ptCursor.Y > btn.Size.Height)
            {
                return;
            }
            // Each case resets the mode to Normal before opening a modal dialog.
            switch (btn.Name)
            {
                case "同类族定制":
                    btn.MyMode = MyButton.Mode.Normal;
                    SubmitRequirementForm f = new SubmitRequirementForm(MainForm.Instance, SubmitRequirementForm.ShowMode.QueryFamilyDetailCustomizeSameFamily, SubmitRequirementForm.SubmitStyle.CustomizedSameFamily);
                    f.ShowInTaskbar = false;
                    f.ShowDialog();
                    break;
                case "下载":
                    btn.MyMode = MyButton.Mode.Normal;
                    // An empty token means no login: the download dialog is skipped and a "please
                    // log in first" message is shown instead.
                    if (UserCtrl.Instance.Token.Length > 0)
                    {
                        DownloadForm form = new DownloadForm();
                        form.ShowInTaskbar = false;
                        form.ShowDialog();
                    }
                    else
                    {
                        MessageBox.Show("请先登录！", "提示");
                    }

                    break;
            }
            // Runs after either action, but not after a release outside the button.
            RefreshAll();
        }

        /// <summary>
        /// Pressing marks an enabled button Selected, which the enter and leave handlers then leave
        /// untouched until release.
        /// </summary>
        private void button_MouseDown(object sender, EventArgs e)
        {
            MyButton btn = (MyButton)sender;
            if (btn.MyMode == MyButton.Mode.Disable)
            {
                return;
            }
            btn.MyMode = MyButton.Mode.Selected;
        }

        /// <summary>
        /// Paints white behind the right column, from the name label to one pixel below the
        /// download note. It also paints white from 10 pixels above the description label to the
        /// panel bottom, so the panel's grey shows only elsewhere. The split line is drawn in that
        /// same grey.
        /// </summary>
        private void pl_Paint(object sender, PaintEventArgs e)
        {
            Pen pen = new Pen(Color.FromArgb(245, 245, 245), 1);
            Rectangle rectFamilyDetail = new Rectangle(lbFamilyName.Location.X, lbFamilyName.Location.Y, lbFamilyName.Size.Width, pbDownloadNote.Size.Height + 1 + pbDownloadNote.Location.Y - lbFamilyName.Location.Y);

            Rectangle rectDetail = new Rectangle(0, lbComponentBriefName.Location.Y - 10, this.Size.Width, this.Size.Height - lbComponentBriefName.Location.Y + 10);

            SolidBrush brush = new SolidBrush(Color.FromArgb(255, 255, 255));
            e.Graphics.FillRectangle(brush, rectFamilyDetail);
            e.Graphics.FillRectangle(brush, rectDetail);
            e.Graphics.DrawLine(pen, ptSL, new Point(ptSL.X + szSL.Width, ptSL.Y));
            pen.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Setting Location or Size only stores the value; the panel moves or resizes, and the
        /// geometry is recalculated, on the next RefreshAll.
        /// </summary>
        public Point Location
        {
            get { return ptPL; }
            set { ptPL = value; }
        }

        public Size Size
        {
            get { return szPL; }
            set { szPL = value; }
        }

        public bool Visible
        {
            get
            {
                return pl.Visible;
            }

            set
            {
                pl.Visible = value;
            }
        }       
        /// <summary>
        /// Picture-related properties pass straight through to psluiPicShowList.
        /// </summary>
        public string CoverImagePath
        {
            get { return psluiPicShowList.CoverImagePath; }
            set     
            {               
                psluiPicShowList.CoverImagePath = value;        
            }
        }    
        public string FirmLogoPath
        {
            get
            {
                return psluiPicShowList.FirmLogoPath;
            }
            set
            {
                psluiPicShowList.FirmLogoPath = value;
            }
        }
        public List<string> ThumbImagePathList
        {
            get { return psluiPicShowList.ThumbImagePathList; }
            set { psluiPicShowList.ThumbImagePathList = value; }
        }
        public List<string> MiddleImagePathList
        {
            get { return psluiPicShowList.MiddleImagePathList; }
            set { psluiPicShowList.MiddleImagePathList = value; }
        }
        public List<string> TagNameList
        {
            get { return psluiPicShowList.TagNameList; }
            set { psluiPicShowList.TagNameList = value; }
        }

        /// <summary>
        /// Stored by reference; changes appear in the grid and button states only after RefreshAll.
        /// </summary>
        public List<KeyValue> ComponentBrief
        {
            get { return listComponentBrief; }
            set { listComponentBrief = value; }
        }
        public string Price
        {
            get { return strPrice; }
            set { strPrice = value; }
        }

        /// <summary>
        /// The picture area receives the name at once, while the name label picks it up on
        /// RefreshAll.
        /// </summary>
        public string Name
        {
            get { return strName; }
            set
            {
                strName = value;
                psluiPicShowList.Name = value;
            }
        }

        public List<KeyValue> Attributes
        {
            get
            {
                return psluiPicShowList.Attributes;
            }

            set
            {
                psluiPicShowList.Attributes = value;
            }
        }

        /// <summary>
        /// Write-only: the handler is handed to the same-family list.
        /// </summary>
        public EventHandler DoubleClick
        {
            set { fbuiSameFamilyLib.DoubleClick = value; }
        }
        #endregion
    }
}
