/*
 * A Windows Forms paging bar: a panel holding first and previous buttons, up to eight page-number
 * buttons, next and last buttons, a jump-to label, a digit-only text box and a GO button, laid out
 * left to right and centred on a given top point. Callers set MaxPage and CurShowPage, then call
 * RefreshUI. RefreshUI moves to the UI thread if needed, works out which window of page numbers to
 * show, then sizes, labels and places every control. Clicking a page button or releasing an arrow
 * or GO button changes the current page, refreshes the bar and asks FamilyBriefCtrl to reload data
 * for that page.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace Bramenia
{
    /// <summary>
    /// The page fields below are shared by the layout pass and the mouse handlers.
    /// nCurShowPageIndex must stay a valid index into listPage, because button_Click reads listPage
    /// at that index.
    /// </summary>
    class PageControl
    {
        #region member variable

        /***************简易页码:左对齐排布****************/
        //						(最大显示页码如下所示)
        //	<<		<	1 | 2 | 3 | 4 | 5 | 6 | 7 | 8 >	>>	跳转到:	[ ]	GO
        /**********************************************/

        private System.Windows.Forms.Panel pl;
        private MyButton btPre;     //按页码滚动-上一页
        private MyButton btNext;    //按页码滚动-下一页
        private MyButton btFirst;   //按页码滚动-至首页
        private MyButton btLast;    //按页码滚动-至末页
        private Label lbSkip;       //跳转到:
        private TextBox tbSkip;     //跳转到:的值
        private MyButton btSkip;    //跳转到:
        /// <summary>
        /// A fixed pool of nMaxShowPage page buttons, created once in the constructor. When the
        /// window of page numbers moves, the buttons are relabelled and hidden or shown rather than
        /// recreated.
        /// </summary>
        private List<MyButton> listPage;

        /// <summary>
        /// This one font object is shared by every MyButton on the bar.
        /// </summary>
        private Font ftName = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Regular);
        /// <summary>
        /// This is both the size of the button pool and the width of the sliding window. The
        /// offsets 3 and 4 in CalculateIndexData span exactly 8 pages.
        /// </summary>
        private int nMaxShowPage = 8;
        /// <summary>
        /// The number of page buttons actually shown. It is -1 until the first refresh. It is 0
        /// when MaxPage is 0, which hides the arrows, jump box and GO button and skips the painted
        /// frame.
        /// </summary>
        private int nCurMaxShowPage = -1;

        /// <summary>
        /// The panel's horizontal centre and its top edge. RefreshButtonUI moves the panel left by
        /// half its computed width.
        /// </summary>
        private Point ptCenterTopPos;
        private int nHeight;
        /// <summary>
        /// nEdgeSpacingHZ is the gap between neighbouring controls and the left margin.
        /// nEdgeSpacingVT is the top and bottom margin, which sets the button size to nHeight minus
        /// twice this value.
        /// </summary>
        private int nEdgeSpacingHZ;
        private int nEdgeSpacingVT;
        private long nMaxPage;
        /// <summary>
        /// The first and last page numbers in the visible window; both are 1-based.
        /// </summary>
        private long nCurShowPageMin;
        private long nCurShowPageMax;
        private long nCurShowPage;
        /// <summary>
        /// The position in listPage of the button for the current page.
        /// </summary>
        private int nCurShowPageIndex;

        /// <summary>
        /// When set, the next RefreshButtonUI clears the jump text box and then sets the flag back
        /// to false, so one setting affects only one refresh.
        /// </summary>
        public bool ResetData
        {
            get { return bIsReset; }
            set { bIsReset = value; }
        }

        private bool bIsReset;


        public Point TopCenterPosition
        {
            get { return ptCenterTopPos; }
            set { ptCenterTopPos = value; }
        }

        public int Height
        {
            get { return nHeight; }
            set { nHeight = value; }
        }

        public long MaxPage
        {
            get { return nMaxPage; }
            set { nMaxPage = value; }
        }

        /// <summary>
        /// The setter neither clamps nor redraws, so call RefreshUI after changing it. The mouse
        /// handlers keep it within 1..MaxPage.
        /// </summary>
        public long CurShowPage
        {
            get { return nCurShowPage; }
            set { nCurShowPage = value; }
        }

        /// <summary>
        /// RefreshButtonUI sets the panel visible on every refresh, so a false value lasts only
        /// until the next RefreshUI.
        /// </summary>
        public bool Visible
        {
            get { return pl.Visible; }
            set { pl.Visible = value; }
        }
        #endregion

        #region member method

        /// <summary>
        /// Builds every control once and adds the panel to fatherC. Sizes and positions are left to
        /// RefreshButtonUI, so the bar is hidden and unplaced until RefreshUI runs. Page buttons
        /// react to Click, while the arrow and GO buttons react to MouseUp.
        /// </summary>
        public PageControl(Control.ControlCollection fatherC, Point ptCTPos, int nH, int nESHZ, int nESVT)
        {
            ptCenterTopPos = ptCTPos;
            nHeight = nH;
            nEdgeSpacingHZ = nESHZ;
            nEdgeSpacingVT = nESVT;

            pl = new System.Windows.Forms.Panel();
            pl.Paint += new PaintEventHandler(Pl_Paint);

            //初始化原始内容
            int nCount = 0;
            listPage = new List<MyButton>();

            for (; nCount < nMaxShowPage; nCount++)
            {
                MyButton btChild = new MyButton(30, 30);

                //相关属性赋值
                btChild.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "30_30.png";
                btChild.MyFont = ftName;
                //相关事件添加
                btChild.Click += new EventHandler(button_Click);
                btChild.MouseEnter += new EventHandler(button_MouseEnter);
                btChild.MouseLeave += new EventHandler(button_MouseLeave);
                //加入列表 + 加入容器
                btChild.MyIndex = listPage.Count;
                listPage.Add(btChild);
                pl.Controls.Add(btChild);

                //隐藏
                pl.Visible = false;
            }

            // button_MouseUp decides what to do from MyText. The strings "<", "<<", ">", ">>" and
            // "GO" must therefore match its switch cases exactly.
            btPre = new MyButton(30, 30);
            btPre.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "30_30.png";
            btPre.MyFont = ftName;
            btPre.MyText = "<";
            btPre.MouseEnter += new EventHandler(button_MouseEnter);
            btPre.MouseLeave += new EventHandler(button_MouseLeave);
            btPre.MouseUp += new MouseEventHandler(button_MouseUp);
            btPre.MouseDown += new MouseEventHandler(button_MouseDown);

            btFirst = new MyButton(30, 30);
            btFirst.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "30_30.png";
            btFirst.MyFont = ftName;
            btFirst.MyText = "<<";
            btFirst.MouseEnter += new EventHandler(button_MouseEnter);
            btFirst.MouseLeave += new EventHandler(button_MouseLeave);
            btFirst.MouseUp += new MouseEventHandler(button_MouseUp);
            btFirst.MouseDown += new MouseEventHandler(button_MouseDown);

            btNext = new MyButton(30, 30);
            btNext.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "30_30.png";
            btNext.MyFont = ftName;
            btNext.MyText = ">";
            btNext.MouseEnter += new EventHandler(button_MouseEnter);
            btNext.MouseLeave += new EventHandler(button_MouseLeave);
            btNext.MouseUp += new MouseEventHandler(button_MouseUp);
            btNext.MouseDown += new MouseEventHandler(button_MouseDown);

            btLast = new MyButton(30, 30);
            btLast.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "30_30.png";
            btLast.MyFont = ftName;
            btLast.MyText = ">>";
            btLast.MouseEnter += new EventHandler(button_MouseEnter);
            btLast.MouseLeave += new EventHandler(button_MouseLeave);
            btLast.MouseUp += new MouseEventHandler(button_MouseUp);
            btLast.MouseDown += new MouseEventHandler(button_MouseDown);

            lbSkip = new System.Windows.Forms.Label();
            lbSkip.Text = "跳转到:";
            lbSkip.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            lbSkip.ForeColor = System.Drawing.Color.FromArgb(0, 0, 0);
            lbSkip.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            lbSkip.BorderStyle = System.Windows.Forms.BorderStyle.None;

            tbSkip = new TextBox();
            tbSkip.AutoSize = false;
            tbSkip.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tbSkip.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            tbSkip.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular);
            // The filter works on typed keys only. GO still parses the text and rejects values
            // outside 1..MaxPage.
            tbSkip.KeyPress += new System.Windows.Forms.KeyPressEventHandler(tbSkip_KeyPress);

            btSkip = new MyButton(30, 30);
            btSkip.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "GO.png";
            btSkip.MyFont = ftName;
            btSkip.MyText = "GO";
            // The GO label is hidden in favour of the image, but the text is still needed because
            // button_MouseUp switches on it.
            btSkip.IsTextShow = false;
            btSkip.MouseEnter += new EventHandler(button_MouseEnter);
            btSkip.MouseLeave += new EventHandler(button_MouseLeave);
            btSkip.MouseUp += new MouseEventHandler(button_MouseUp);
            btSkip.MouseDown += new MouseEventHandler(button_MouseDown);

            pl.Controls.Add(btPre);
            pl.Controls.Add(btFirst);
            pl.Controls.Add(btNext);
            pl.Controls.Add(btLast);
            pl.Controls.Add(lbSkip);
            pl.Controls.Add(tbSkip);
            pl.Controls.Add(btSkip);

            //添加至容器
            fatherC.Add(pl);
        }

        /// <summary>
        /// Draws a white box with a light grey border behind the borderless text box. The box is
        /// one pixel wider than the text box on each side and one pixel shorter than the GO button.
        /// Nothing is drawn when no pages are shown.
        /// </summary>
        void Pl_Paint(object sender, PaintEventArgs e)
        {
            if (nCurMaxShowPage != 0)
            {
                Pen pen = new Pen(Color.FromArgb(228, 228, 228), 1);
                Rectangle rec = new Rectangle(new Point(tbSkip.Location.X - 1, btSkip.Location.Y),
                                                                                new Size(tbSkip.Size.Width + 2, btSkip.Size.Height - 1));
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(255, 255, 255)))
                    e.Graphics.FillRectangle(brush, rec);
                e.Graphics.DrawRectangle(pen, rec);
                pen.Dispose();
            }
        }

        /// <summary>
        /// Off the UI thread, the method calls itself again through MainForm.Instance.Invoke, which
        /// waits for the UI thread. Any exception is swallowed, so a failed refresh leaves the bar
        /// as it was.
        /// </summary>
        public void RefreshUI()
        {
            try
            {
                //获取所需要的数据
                if (pl.InvokeRequired)
                {
                    DelegateRefresh dr = new DelegateRefresh();
                    dr.mainThread = new DelegateRefresh.refreshDelegate(this.RefreshUI);
                    MainForm.Instance.Invoke(dr.mainThread);
                }
                else
                {
                    CalculateIndexData();
                    RefreshButtonUI();
                }
            }
            catch { }
        }

        /// <summary>
        /// Worked examples with MaxPage 46. At page 2 the window is 1..8. At page 44, nBack is 2,
        /// so the window is 39..46. At page 20 it is 17..24, with index 3. With MaxPage 5, every
        /// page 1..5 is shown and the index is the page minus 1.
        /// </summary>
        private void CalculateIndexData()
        {
            //可显示页码 = (1,2..8);[1. ..8]; ...[.. 43, 44, 45, 46];(39, 40, 41..45)
            if (nMaxPage > nMaxShowPage)
            {
                nCurMaxShowPage = nMaxShowPage;
                long nBack = nMaxPage - nCurShowPage;
                // Pages 1 to 3 keep the window fixed at its start, so it never begins below 1.
                if (nCurShowPage - 1 < 3)
                {
                    nCurShowPageMin = 1;
                    nCurShowPageMax = nMaxShowPage;
                }
                else if (nBack < 4)
                {
                    // Within 3 pages of the end, the window is pinned to the last page, so it
                    // never runs past MaxPage.
                    nCurShowPageMax = nMaxPage;
                    nCurShowPageMin = nMaxPage - (nMaxShowPage - 1);
                }
                else
                {
                    // Otherwise the current page sits fourth in the window: three pages before it
                    // and four after.
                    nCurShowPageMin = nCurShowPage - 3;
                    nCurShowPageMax = nCurShowPage + 4;
                }
                nCurShowPageIndex = (int)(nCurShowPage - nCurShowPageMin);
            }
            else
            {
                nCurMaxShowPage = (int)nMaxPage;
                nCurShowPageMin = 1;
                nCurShowPageMax = nCurMaxShowPage;
                nCurShowPageIndex = (int)(nCurShowPage - 1);
            }
        }

        /// <summary>
        /// Places controls left to right, moving nLocationX forward by the button size plus one gap
        /// for each control shown. Page buttons are labelled upward from nCurShowPageMin. The
        /// button whose label equals the current page is selected, and its MyIndex replaces the
        /// index CalculateIndexData computed.
        /// </summary>
        private void RefreshButtonUI()
        {
            //刷新：上下翻页按钮，上首末页按钮
            //刷新：页码列表内容
            //刷新：搜索内容

            int nLocationX = nEdgeSpacingHZ;
            int nLocationY = nEdgeSpacingVT;
            // For example, nHeight 40 with nEdgeSpacingVT 5 gives square buttons of 30 by 30.
            int nSizeWH = nHeight - 2 * nEdgeSpacingVT;
            Size size = new Size(nSizeWH, nSizeWH);
            bool bVisible = nCurMaxShowPage != 0;
            //相关按钮大小、位置
            btFirst.Size = size;
            btFirst.Location = new Point(nLocationX, nLocationY);
            btFirst.Visible = bVisible;
            btFirst.Invalidate();

            nLocationX = nLocationX + nSizeWH + nEdgeSpacingHZ;
            btPre.Size = size;
            btPre.Location = new Point(nLocationX, nLocationY);
            btPre.Visible = bVisible;
            btPre.Invalidate();

            long nCurShowPageCopy = this.nCurShowPageMin;
            for (int nCount = 0; nCount < nMaxShowPage; nCount++)
            {
                // Spare pool buttons are hidden and do not move the x position, so Next follows
                // straight after the last visible page.
                if (nCount >= nCurMaxShowPage)
                {
                    listPage[nCount].Visible = false;
                    continue;
                }

                nLocationX = nLocationX + nSizeWH + nEdgeSpacingHZ;
                listPage[nCount].MyText = nCurShowPageCopy.ToString();
                listPage[nCount].Size = size;
                listPage[nCount].Location = new Point(nLocationX, nLocationY);
                listPage[nCount].Visible = true;

                // Compares by parsing back the label just written, so only the button whose number
                // is the current page turns Selected.
                if (nCurShowPage == int.Parse(listPage[nCount].MyText))
                {
                    listPage[nCount].MyMode = MyButton.Mode.Selected;
                    this.nCurShowPageIndex = listPage[nCount].MyIndex;
                }
                else
                {
                    listPage[nCount].MyMode = MyButton.Mode.Normal;
                }

                listPage[nCount].Invalidate();

                nCurShowPageCopy++;
            }

            nLocationX = nLocationX + nSizeWH + nEdgeSpacingHZ;
            btNext.Size = size;
            btNext.Location = new Point(nLocationX, nLocationY);
            btNext.Visible = bVisible;
            btNext.Invalidate();

            nLocationX = nLocationX + nSizeWH + nEdgeSpacingHZ;
            btLast.Size = size;
            btLast.Location = new Point(nLocationX, nLocationY);
            btLast.Visible = bVisible;
            btLast.Invalidate();

            nLocationX = nLocationX + nSizeWH + nEdgeSpacingHZ;
            int nTSkipWidth = 55;
            lbSkip.Size = new Size(nTSkipWidth, nSizeWH);
            lbSkip.Location = new Point(nLocationX, nLocationY);
            lbSkip.Visible = bVisible;
            lbSkip.Invalidate();

            nLocationX = nLocationX + nTSkipWidth + nEdgeSpacingHZ;
            int nTBSkipWidth = 53;
            int nTBSkipHeight = 20;
            tbSkip.Size = new Size(nTBSkipWidth, nTBSkipHeight);
            // Centres the 20-pixel-high text box in the button row. For example, with nSizeWH 30
            // it sits 5 pixels below the top margin.
            tbSkip.Location = new Point(nLocationX + 1, nLocationY + (nSizeWH - nTBSkipHeight) / 2);
            tbSkip.Visible = bVisible;
            // This runs only once per ResetData: the flag is cleared right after the text is
            // emptied.
            tbSkip.Text = bIsReset == true ? "" : tbSkip.Text;
            tbSkip.Invalidate();
            bIsReset = false;

            // Moves forward by the 55-pixel slot width rather than the 53-pixel text box, which
            // matches the two 55-pixel slots in the width formula below.
            nLocationX = nLocationX + nTSkipWidth + nEdgeSpacingHZ;
            btSkip.Size = size;
            btSkip.Location = new Point(nLocationX, nLocationY);
            btSkip.Visible = bVisible;
            btSkip.Invalidate();

            //刷新：容器
            int nCountWH = nCurMaxShowPage + 4 + 1; //容器内控件数量
            // The panel width covers the shown page buttons plus four arrow buttons and GO, all
            // square, plus the spacing gaps and two 55-pixel slots for the label and the text box.
            // With 8 pages, nSizeWH 30 and spacing 5 it is 13*30 + 17*5 + 110 = 585.
            int nWidth = nCountWH * nSizeWH + (nCountWH + 3 + 1) * nEdgeSpacingHZ + nTSkipWidth + nTSkipWidth;
            // Centres the panel on ptCenterTopPos.X using integer halving. For example, a width of
            // 585 and a centre of 400 give a left edge of 400 - 292 = 108.
            pl.Location = new Point(ptCenterTopPos.X - nWidth / 2, ptCenterTopPos.Y);
            pl.BackColor = Color.FromArgb(245, 245, 245);
            pl.BorderStyle = BorderStyle.None;
            pl.Size = new Size(nWidth, nHeight);
            pl.Visible = true;
            pl.Invalidate();
        }

        /// <summary>
        /// Handles a click on a page button. The clicked button is marked selected, and the
        /// previously selected button returns to Normal unless it has the same label. The page is
        /// read from the label, the bar is refreshed, and data is reloaded according to
        /// FamilyBriefCtrl's store style.
        /// </summary>
        void button_Click(object sender, EventArgs e)
        {
            MyButton btChild = (MyButton)sender;
            btChild.MyMode = MyButton.Mode.Selected;

            // Relies on nCurShowPageIndex still pointing at the button that was selected before
            // this click.
            if (btChild.MyText.CompareTo(listPage[nCurShowPageIndex].MyText) != 0)
            {
                listPage[nCurShowPageIndex].MyMode = MyButton.Mode.Normal;
            }
            nCurShowPage = int.Parse(btChild.MyText);
            nCurShowPageIndex = btChild.MyIndex;

            RefreshUI();
            // In category mode, the page is also recorded on the selected category, and the reload
            // passes that category's ID and OwnerID. In search mode, the reload passes empty
            // strings instead.
            if (FamilyBriefCtrl.Instance.SS == FamilyBriefCtrl.StoreStyle.ByCategory)
            {
                CategoryCtrl.Instance.CurSelCategory.CurSelPage = nCurShowPage;
                FamilyBriefCtrl.Instance.RefreshData(CategoryCtrl.Instance.CurSelCategory.ID, CategoryCtrl.Instance.CurSelCategory.OwnerID, nCurShowPage, FamilyBriefCtrl.StoreStyle.ByCategory);
            }
            if (FamilyBriefCtrl.Instance.SS == FamilyBriefCtrl.StoreStyle.BySearch)
            {
                FamilyBriefCtrl.Instance.RefreshData("", "", nCurShowPage, FamilyBriefCtrl.StoreStyle.BySearch);
            }
        }

        /// <summary>
        /// A Selected button keeps its look on hover, so the current page stays marked while the
        /// mouse passes over it.
        /// </summary>
        void button_MouseEnter(object sender, EventArgs e)
        {
            MyButton btChild = (MyButton)sender;
            btChild.Cursor = System.Windows.Forms.Cursors.Hand;

            if (btChild.MyMode == MyButton.Mode.Selected)
            {
                return;
            }
            btChild.MyMode = MyButton.Mode.HighLight;
        }

        /// <summary>
        /// Only hover highlighting is undone here. A Selected button stays Selected when the mouse
        /// leaves it.
        /// </summary>
        void button_MouseLeave(object sender, EventArgs e)
        {
            MyButton btChild = (MyButton)sender;
            btChild.Cursor = System.Windows.Forms.Cursors.Arrow;

            if (btChild.MyMode == MyButton.Mode.Selected)
            {
                return;
            }
            btChild.MyMode = MyButton.Mode.Normal;
        }

        /// <summary>
        /// Ends the pressed look started in button_MouseDown. A release outside the button's bounds
        /// does nothing further. Otherwise the action chosen by the button's text runs, and the bar
        /// and data refresh as in button_Click.
        /// </summary>
        void button_MouseUp(object sender, EventArgs e)
        {
            MyButton btChild = (MyButton)sender;
            btChild.MyMode = MyButton.Mode.HighLight;
            Point ptChild = btChild.PointToClient(Control.MousePosition);

            // The edges count as inside: X equal to the width is still accepted.
            if (ptChild.X < 0 || ptChild.Y < 0 || ptChild.X > btChild.Size.Width || ptChild.Y > btChild.Size.Height)
            {
                return;
            }

            switch (btChild.MyText)
            {
                case "<":
                    // At page 1, "<" keeps the page at 1, yet still refreshes and reloads it.
                    nCurShowPage--;
                    if (nCurShowPage < 1)
                    {
                        nCurShowPage = 1;
                    }
                    break;
                case "<<":
                    nCurShowPage = 1;
                    break;
                case ">":
                    nCurShowPage++;
                    if (nCurShowPage > nMaxPage)
                    {
                        nCurShowPage = nMaxPage;
                    }
                    break;
                case ">>":
                    nCurShowPage = nMaxPage;
                    break;
                // Empty or non-numeric text makes long.Parse throw before the assignment, so the
                // page is unchanged and a prompt is shown. A number outside 1..MaxPage restores
                // the old page. In both cases the refresh and reload after the switch still run.
                case "GO":
                    try
                    {
                        //记录旧数值数据
                        long lnOldCurPage = nCurShowPage;
                        //重新设置
                        nCurShowPage = long.Parse(tbSkip.Text);
                        if (nCurShowPage > nMaxPage || nCurShowPage < 1)
                        {
                            nCurShowPage = lnOldCurPage;
                        }
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("请输入你要跳转的页码", "提示");
                    }

                    break;
            }

            RefreshUI();
            if (FamilyBriefCtrl.Instance.SS == FamilyBriefCtrl.StoreStyle.ByCategory)
            {
                CategoryCtrl.Instance.CurSelCategory.CurSelPage = nCurShowPage;
                FamilyBriefCtrl.Instance.RefreshData(CategoryCtrl.Instance.CurSelCategory.ID, CategoryCtrl.Instance.CurSelCategory.OwnerID, nCurShowPage, FamilyBriefCtrl.StoreStyle.ByCategory);
            }
            if (FamilyBriefCtrl.Instance.SS == FamilyBriefCtrl.StoreStyle.BySearch)
            {
                FamilyBriefCtrl.Instance.RefreshData("", "", nCurShowPage, FamilyBriefCtrl.StoreStyle.BySearch);
            }
        }

        /// <summary>
        /// Shows the pressed look. button_MouseUp switches it back to HighLight when the button is
        /// released.
        /// </summary>
        void button_MouseDown(object sender, EventArgs e)
        {
            MyButton btChild = (MyButton)sender;
            btChild.MyMode = MyButton.Mode.Selected;
        }

        /// <summary>
        /// Marking the key as handled stops it from reaching the text box.
        /// </summary>
        void tbSkip_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Only digits and backspace may be typed into the jump box.
            if (!System.Char.IsNumber(e.KeyChar) && e.KeyChar != '\b')
            {
                e.Handled = true;
            }
        }

        #endregion
    }
}
