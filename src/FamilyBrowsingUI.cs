/*
 * Builds the family library view. On the left a dark column holds an icon, a title and a
 * three-level category tree. On the right a rough browser and a detailed browser share one
 * rectangle, and mdMode decides which of them is shown. The tree is rebuilt from
 * CategoryCtrl.Instance.RootCategory, and expanded categories are kept as bracketed names in
 * SystemInfo.Instance.ExpandCategory so that a rebuild can reopen them. Clicking a category
 * switches to Rough and reloads FamilyBriefCtrl and FamilyRecommendCtrl; double-clicking an active
 * family switches to Detailed. ShowMode, Location and Size only store values, so RefreshAll must
 * follow them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    /// <summary>
    /// 族库浏览界面
    /// </summary>
    class FamilyBrowsingUI
    {
        #region 成员枚举
        /// <summary>
        /// 显示模式
        /// </summary>
        public enum Mode
        {
            /// <summary>
            /// 族库粗览界面
            /// </summary>
            Rough,
            /// <summary>
            /// 族库详细界面
            /// </summary>
            Detailed,
        }
        #endregion
        #region 成员变量
        /// <summary>
        /// 族库浏览界面承载变量
        /// </summary>
        private Panel pl;
        /// <summary>
        /// 族库分类图标
        /// </summary>
        private PictureBox pbFCTIcon;
        /// <summary>
        /// 族库分类标题
        /// </summary>
        private Label lbFamilyClassifyTitle;
        /// <summary>
        /// 族库分类树
        /// </summary>
        private TreeView tvFamilyClassify;
        /// <summary>
        /// 族库族粗览器
        /// </summary>
        private FamilyBrowsingRoughUI fbruiRough;
        /// <summary>
        /// 族库族详细器
        /// </summary>
        private FamilyBrowsingDetailedUI fbduiDetailed;
        // 几何信息
        /// <summary>
        /// 可用界面与边界距离
        /// </summary>
        private int nES;
        /// <summary>
        /// 族库分类标题与族库分类之间的距离
        /// </summary>
        private int nESFCTWithFC;
        /// <summary>
        /// 族库分类与族库显示界面之间的距离
        /// </summary>
        private int nESFCWithRD = 20;

        /// <summary>
        /// 整个控制器位置
        /// </summary>
        private Point ptPL;
        /// <summary>
        /// 族库分类图标位置
        /// </summary>
        private Point ptFCTI;
        /// <summary>
        /// 族库分类标题位置
        /// </summary>
        private Point ptFCT;
        /// <summary>
        /// 族库分类树位置
        /// </summary>
        private Point ptFC;
        /// <summary>
        /// 族库粗览器位置
        /// </summary>
        private Point ptR;
        /// <summary>
        /// 族情况详细情况位置
        /// </summary>
        private Point ptD;
        /// <summary>
        /// 整个控制器大小
        /// </summary>
        private Size szPL;
        /// <summary>
        /// 族库分类图标大小
        /// </summary>
        private Size szFCTI;
        /// <summary>
        /// 族库分类标题大小
        /// </summary>
        private Size szFCT;
        /// <summary>
        /// 族库分类树大小
        /// </summary>
        private Size szFC;
        /// <summary>
        /// 族粗览器大小
        /// </summary>
        private Size szR;
        /// <summary>
        /// 族详细器大小
        /// </summary>
        private Size szD;
        // 数据
        /// <summary>
        /// 当前族的数据
        /// </summary>
        private Family fData;
        /// <summary>
        /// 显式模式
        /// </summary>
        private Mode mdMode;
        #endregion
        #region 成员变量访问器
        /// <summary>
        /// 当前族的数据
        /// </summary>
        public Family FamilyData
        {
            get
            {
                return fData;
            }
            set
            {
                fData = value;
            }
        }
        /// <summary>
        /// 左上角位置
        /// </summary>
        public Point Location
        {
            get
            {
                return ptPL;
            }
            set
            {
                // Only stored; RefreshAll applies it to the panel.
                ptPL = value;
            }
        }
        /// <summary>
        /// 大小
        /// </summary>
        public Size Size
        {
            get
            {
                return szPL;
            }
            set
            {
                // Only stored; CalculateGeometryInformation derives every child rectangle from it
                // on the next RefreshAll.
                szPL = value;
            }
        }
        /// <summary>
        /// 可见性
        /// </summary>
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
        /// 显示模式
        /// </summary>
        public Mode ShowMode
        {
            get
            {
                return mdMode;
            }
            set
            {
                // Only records the mode. The visibility of the two browsers and the background
                // colour in Pl_Paint change at the next RefreshAll.
                mdMode = value;
            }
        }
        #endregion
        #region 成员函数
        /// <summary>
        /// 初始化族库浏览界面
        /// </summary>
        /// <param name="fatherC">父窗体</param>
        /// <param name="ptPos">控件左上角位置</param>
        /// <param name="size">控件大小</param>
        public FamilyBrowsingUI(Control.ControlCollection fatherC, Point ptPos, Size size)
        {
            #region 承载变量
            // 初始化成员变量
            pl = new Panel();
            // The chained assignment puts the position on both the panel and ptPL.
            pl.Location = ptPL = ptPos;
            pl.BackColor = Color.FromArgb(245, 245, 245);
            pl.BorderStyle = BorderStyle.None;
            pl.Size = szPL = size;

            // Pointer movement over bare panel background clears hover in the rough browser.
            pl.MouseMove += this.all_MouseMove;
            pl.Paint += Pl_Paint;//绘制族库面板背景
            #endregion
            #region 初始化控件
            // 几何信息
            // 此时内部控件没有初始化，不能完整的刷新，这里只估算或赋值没有耦合性的值
            CalculateGeometryInformation();
            // 以下为内部控件
            // 族库分类图标
            pbFCTIcon = new PictureBox();
            pbFCTIcon.Location = ptFCTI;
            pbFCTIcon.Size = szFCTI;
            pbFCTIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            pbFCTIcon.BorderStyle = BorderStyle.None;
            // The icon is loaded by appending a fixed file name to
            // SystemInfo.Instance.ImageResourcePath.
            pbFCTIcon.Image = Common.GetImageFromFile(SystemInfo.Instance.ImageResourcePath + "iconFamilyTitle.jpg");
            pl.Controls.Add(pbFCTIcon);


            // 族库分类标题
            lbFamilyClassifyTitle = new Label();
            lbFamilyClassifyTitle.Text = "族库分类";
            lbFamilyClassifyTitle.Location = ptFCT;
            lbFamilyClassifyTitle.Font = new Font("微软雅黑", 12f, FontStyle.Regular);
            lbFamilyClassifyTitle.Size = szFCT;
            lbFamilyClassifyTitle.ForeColor = Color.White;
            lbFamilyClassifyTitle.BackColor = Color.FromArgb(51, 51, 51);
            lbFamilyClassifyTitle.TextAlign = ContentAlignment.TopLeft;
            lbFamilyClassifyTitle.BorderStyle = BorderStyle.None;
            pl.Controls.Add(lbFamilyClassifyTitle);


            // 族库分类树
            tvFamilyClassify = new TreeView();
            // The tree is filled before its drawing mode and event handlers are attached, so
            // expansions made during this first build never reach tvFamilyClassify_AfterExpand.
            InitializeContent();//在这里已经刷新
            tvFamilyClassify.Location = ptFC;
            tvFamilyClassify.Size = szFC;
            tvFamilyClassify.Font = new Font("微软雅黑", 10f, FontStyle.Regular);
            tvFamilyClassify.ForeColor = Color.White;
            tvFamilyClassify.BackColor = Color.FromArgb(51, 51, 51);
            tvFamilyClassify.BorderStyle = BorderStyle.None;
            tvFamilyClassify.HideSelection = false;//当组件不是当前活动组件时，是否显示选择点(关掉后再控件失去焦点后仍然会点亮)
            // With OwnerDrawText, TvFamilyClassify_DrawNode draws the text of selected nodes
            // itself and leaves every other node to default drawing.
            tvFamilyClassify.DrawMode = TreeViewDrawMode.OwnerDrawText;
            tvFamilyClassify.DrawNode += TvFamilyClassify_DrawNode;
            tvFamilyClassify.AfterExpand += tvFamilyClassify_AfterExpand;//折叠和张开操作，将会记录下
            tvFamilyClassify.AfterCollapse += tvFamilyClassify_AfterCollapse;
            // A category is handled on mouse click, not on selection change, so clicking the node
            // that is already selected still reloads its families.
            tvFamilyClassify.NodeMouseClick += TvFamilyClassify_NodeMouseClick;
            tvFamilyClassify.Scrollable = true;

            pl.Controls.Add(tvFamilyClassify);


            // 族库粗览器
            fbruiRough = new FamilyBrowsingRoughUI(pl.Controls, ptR, szR);
            // Both browsers share doubleClick, which finds the clicked family through the sender's
            // parent Name.
            fbruiRough.DoubleClick = doubleClick;
            // mdMode has not been assigned at this point, so it holds the first enum value, Rough,
            // and the rough browser starts visible.
            fbruiRough.Visible = mdMode == Mode.Rough;
            // 族库详细器
            fbduiDetailed = new FamilyBrowsingDetailedUI(pl.Controls, ptD, szD);
            fbduiDetailed.DoubleClick = doubleClick;

            // The detailed browser takes the opposite visibility, so exactly one of the two is
            // shown.
            fbduiDetailed.Visible = !fbruiRough.Visible;
            #endregion
            // The panel is added to the parent only after every child exists.
            fatherC.Add(pl);
        }

        /// <summary>
        /// With nES at 0, the 192-pixel dark strip matches the title's right edge: 31 for the icon
        /// plus 161 for the title. The second fill starts at x 192, y 326 and runs past the panel,
        /// where drawing is clipped. It is white in Detailed mode and light grey otherwise.
        /// </summary>
        private void Pl_Paint(object sender, PaintEventArgs e)
        {
            //刷新族库面板背景色
            Rectangle rect_Tree = new Rectangle(0, 0, 192, Size.Height);
            SolidBrush brush_Tree = new SolidBrush(Color.FromArgb(51, 51, 51));
            e.Graphics.FillRectangle(brush_Tree, rect_Tree);
            Rectangle rect_Page = new Rectangle(192, 300 + 26, Size.Width, Size.Height);
            if (mdMode == Mode.Detailed)
            {
                SolidBrush brush_Page = new SolidBrush(Color.FromArgb(255, 255, 255));
                e.Graphics.FillRectangle(brush_Page, rect_Page);
                brush_Page.Dispose();
            }
            else
            {
                SolidBrush brush_Page = new SolidBrush(Color.FromArgb(245, 245, 245));
                e.Graphics.FillRectangle(brush_Page, rect_Page);
                brush_Page.Dispose();
            }           
            brush_Tree.Dispose();
        }

        /// <summary>
        /// 绘制族库分类列表节点
        /// </summary>
        /// <param name="sender">事件发起人</param>
        /// <param name="e">事件</param>
        private void TvFamilyClassify_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Selected nodes are drawn by hand from the state flag. Because HideSelection is
            // false, they keep this look after the tree loses focus.
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                //绘制被选中的节点，高亮，边框
                Font tempF = new Font("微软雅黑", 10.5f, FontStyle.Regular);
                SizeF tempSize = TextRenderer.MeasureText(e.Node.Text, tempF);
                // The orange box spans the text as measured at 10.5 points. For Bounds with left
                // 40, top 20, height 20 and text 60 wide, it starts as (39, 20, 61, 20), shrinks
                // by 2 on each side to (41, 22, 57, 16), then shifts left to (40, 22, 57, 16).
                RectangleF rectF = new RectangleF
                    (e.Node.Bounds.Left-1,//左上角x
                    e.Node.Bounds.Top,  //左上角y
                    tempSize.Width+1f,  //宽度
                    e.Node.Bounds.Height);//高度
                SolidBrush brush_Treebackground = new SolidBrush(Color.FromArgb(51, 51, 51));
                // The whole node bounds are first painted in the tree background so that none of
                // the default rendering shows around the box.
                e.Graphics.FillRectangle(brush_Treebackground, e.Node.Bounds);
                SolidBrush brush_Border = new SolidBrush(Color.FromArgb(255, 104, 0));
                rectF.Inflate(-2f, -2f);
                rectF.Offset(-1f, 0);
                e.Graphics.FillRectangle(brush_Border, rectF);
                e.Graphics.DrawString(e.Node.Text, tempF, Brushes.White, new Point(e.Node.Bounds.Left+1, e.Node.Bounds.Top));
                // The font and both brushes are created on every draw and disposed here.
                tempF.Dispose();
                brush_Treebackground.Dispose();
                brush_Border.Dispose();
            }
            else
            {
                //绘制其他节点
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// 展开操作，将会记录下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFamilyClassify_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // The bracketed name is appended once. For example, expanding a node named Doors when
            // the record is [Windows] gives [Windows][Doors].
            if (e.Node.Tag is Category) //节点为族库分类，而不是实际的族名称
            {
                // ExpandCategory is a single string with names joined end to end, each in brackets,
                // so a name never matches part of another recorded name.
                if (e.Node.Nodes.Count > 0 && e.Node.IsExpanded && !SystemInfo.Instance.ExpandCategory.Contains("[" + e.Node.Text + "]")) 
                {  //如果当前节点下有数据节点（防止在新建文件、刷新该控件的时候容易出错）
                    //并且当前节点是展开的，并且当前节点的文字没有被记录（防止刷新了一次后，又刷新，造成多次记录）
                    //上述条件均满足，才记录当前节点名（与上层节点名）
                    SystemInfo.Instance.ExpandCategory += "[" + e.Node.Text + "]";
                }
            }
        }

        /// <summary>
        /// 折叠操作，将会记录下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvFamilyClassify_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag is Category) //节点为族库分类，而不是实际的族名称
            {
                // Mirrors the expand handler: the name is removed only when the node has children,
                // is now collapsed and is on record.
                if (e.Node.Nodes.Count > 0 && !e.Node.IsExpanded && SystemInfo.Instance.ExpandCategory.Contains("[" + e.Node.Text + "]"))
                {  //如果当前节点下有数据节点（防止在新建文件、刷新该控件的时候容易出错）
                    //并且当前节点是非展开的，并且当前节点的文字有被记录（防止刷新了一次后，又刷新，造成多次无谓折叠）
                    //上述条件均满足，说明清除当前节点名（与下层节点名）
                    int nPos = SystemInfo.Instance.ExpandCategory.IndexOf("[" + e.Node.Text + "]");
                    // Removes the first match together with its two brackets. Collapsing Doors in
                    // [Doors][Windows] finds index 0, removes 4 + 2 = 6 characters, and leaves
                    // [Windows].
                    SystemInfo.Instance.ExpandCategory = SystemInfo.Instance.ExpandCategory.Remove(nPos, e.Node.Text.Length + 2);
                }
            }
        }

        /// <summary>
        /// 选中或者取消选中节点
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件</param>
        private void TvFamilyClassify_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Right clicks are ignored, so they never change the category or the mode.
            if (e.Button == MouseButtons.Right)
            {
                return;
            }
            // Nodes whose Tag is not a Category, such as family-name nodes, do nothing.
            Category c = e.Node.Tag as Category;
            if (c != null)
            {
                // 保证都是切换到粗览界面
                ShowMode = Mode.Rough;
                // 当为根节点且无子节点时，应当刷新该节点
                if (c.ID == "" && c.SubCategory.Count == 0)
                {
                    // A category with an empty ID and no subcategories only offers a data reload,
                    // then returns without touching the tree or the grids.
                    if (MessageBox.Show("当前数据为空，是否刷新数据？", "提示", MessageBoxButtons.OKCancel) == DialogResult.OK)
                    {
                        // 如果有误，则不会切换目录
                        CategoryCtrl.Instance.RefreshData();
                    }
                    return;
                }
                // 对于刷新后的重绘制根节点
                if(c.ID == "" && e.Node.Nodes.Count == 0) 
                {
                    // When such a node has no child nodes in the tree, the whole tree is rebuilt
                    // from CategoryCtrl before the relayout.
                    InitializeContent();
                }
                // 相应控件变换
                RefreshAll();
                // 其他需要变换的控件在这里赋值，这里只是变换族库分类控制器的当前分类而已
                CategoryCtrl.Instance.CurSelCategory = c;
                // RefreshAll has already shown the rough browser, since ShowMode was set to Rough.
                // The grid now loads the page stored in the category's CurSelPage.
                FamilyBriefCtrl.Instance.RefreshData
                    (c.ID,                                     // ID、
                    c.OwnerID,                                 // 拥有者ID
                    c.CurSelPage,                              // 页数
                    FamilyBriefCtrl.StoreStyle.ByCategory);    // 刷新模式

                // The recommend column is reloaded on every category click.
                FamilyRecommendCtrl.Instance.RefreshData();
            }
        }

        /// <summary>
        /// 刷新族库浏览界面
        /// </summary>
        public void RefreshAll()
        {
            // Order matters: geometry is computed first, then RefreshUI copies it into the
            // controls.
            CalculateGeometryInformation();
            RefreshUI();
        }

        /// <summary>
        /// 清除状态
        /// </summary>
        public void ClearStatus()
        {
            // Only the rough browser's hover is cleared.
            fbruiRough.ClearHover();
        }

        /// <summary>
        /// 刷新族库分类列表的文件
        /// </summary>
        public void RefreshCategoryList()
        {
            // Pulls the category data, rebuilds the tree from it and relays out, then reloads
            // families and recommendations.
            CategoryCtrl.Instance.RefreshData();//刷新族库分类控制器的数据，即从服务器拉取分类数据
            InitializeContent();
            RefreshAll();
            // Families are reloaded for whatever CategoryCtrl.Instance.CurSelCategory holds after
            // the category refresh, on its stored page.
            FamilyBriefCtrl.Instance.RefreshData//刷新族列表数据
                (CategoryCtrl.Instance.CurSelCategory.ID,// 刷新前记录的ID
                CategoryCtrl.Instance.CurSelCategory.OwnerID,// 拥有者ID
                CategoryCtrl.Instance.CurSelCategory.CurSelPage,
                FamilyBriefCtrl.StoreStyle.ByCategory);// 刷新模式

            FamilyRecommendCtrl.Instance.RefreshData();
        }

        /// <summary>
        /// 重新初始化组件内容(重新刷新即可)
        /// </summary>
        private void InitializeContent()
        {
            // 初始化列表
            InitializeListContent();
        }

        /// <summary>
        /// 重新初始化列表组件内容(重新刷新即可)
        /// </summary>
        private void InitializeListContent()
        {
            // 删除当前层树节点
            for (int i = tvFamilyClassify.Nodes.Count - 1; i >= 0; i--)
            {
                // 根节点
                TreeNode tnRoot = tvFamilyClassify.Nodes[i];
                // Children are removed from the last index down, so each removal leaves the
                // indexes still to be visited unchanged. Three levels match the depth built below.
                for (int j = tnRoot.Nodes.Count - 1; j >= 0; j--)
                {
                    for (int k = tnRoot.Nodes[j].Nodes.Count - 1; k >= 0; k--)
                    {
                        // 第三层节点
                        tnRoot.Nodes[j].Nodes[k].Remove();
                    }
                    // 第二层节点
                    tnRoot.Nodes[j].Remove();
                }
                tnRoot.Remove();
            }

            // 刷新子节点
            TreeNode tnR = null,//根节点
                tnS = null,//中间子节点
                tnL = null;//叶节点
            // Roots, their subcategories and those subcategories' own children become three tree
            // levels; categories any deeper are not added.
            foreach (Category cateRoot in CategoryCtrl.Instance.RootCategory)
            {
                tnR = new TreeNode(cateRoot.Name);
                tnR.Tag = cateRoot;// 指向根节点
                tvFamilyClassify.Nodes.Add(tnR);
                foreach (Category cateSub in cateRoot.SubCategory)
                {
                    tnS = new TreeNode(cateSub.Name);
                    tnS.Tag = cateSub; // 指向中间子节点
                    tnR.Nodes.Add(tnS);
                    foreach (Category cateLeaf in cateSub.SubCategory)
                    {
                        tnL = new TreeNode(cateLeaf.Name);
                        tnL.Tag = cateLeaf;  // 指向叶节点
                        tnS.Nodes.Add(tnL);
                    }
                    // 按记录的展开状态恢复中间子节点
                    if (SystemInfo.Instance.ExpandCategory.Contains("[" + cateSub.Name + "]"))
                        tnS.Expand();
                    else
                        tnS.Collapse();
                }
                // Roots are always collapsed after a rebuild, while middle nodes follow
                // ExpandCategory, so recorded root names do not reopen their nodes here.
                tnR.Collapse();
            }
        }

        /// <summary>
        /// 计算几何信息
        /// </summary>
        private void CalculateGeometryInformation()
        {
            // nES and nESFCTWithFC are never assigned, so they stay 0. The icon sits at (0, 15),
            // the title at (31, 15) ending at x 192, and the tree at (23, 47).
            ptFCTI = new Point(nES, 15);
            szFCTI = new Size(31, 32);
            ptFCT = new Point(ptFCTI.X + szFCTI.Width, ptFCTI.Y);
            szFCT = new Size(161, 32);//族库分类标题的宽度与高度
            ptFC = new Point(ptFCTI.X + 23, ptFCTI.Y + nESFCTWithFC + szFCTI.Height);
            szFC = new Size(169, szPL.Height - 2 * nES - nESFCTWithFC - szFCT.Height);
            // The browser area starts at x 23 + 169 + 20 = 212 and is the panel width less 232
            // wide. For a 1200 by 700 panel it spans x 212 to 1180 and is 968 by 660.
            ptR = new Point(ptFC.X + nESFCWithRD + szFC.Width, 20);
            szR = new Size(szPL.Width - 2 * nES - 192 - 40, szPL.Height - 2 * nES - 40);
            // The detailed browser gets the same rectangle as the rough one, since only one is
            // visible at a time.
            ptD = ptR;
            szD = szR;

        }

        /// <summary>
        /// 刷新UI
        /// </summary>
        private void RefreshUI()
        {
            pl.Location = ptPL;
            pl.Size = szPL;

            lbFamilyClassifyTitle.Location = ptFCT;
            lbFamilyClassifyTitle.Size = szFCT;
            tvFamilyClassify.Location = ptFC;
            tvFamilyClassify.Size = szFC;
            // The rough browser stores this location and size, and its RefreshAll then recomputes
            // its own layout from them.
            fbruiRough.Location = ptR;
            fbruiRough.Size = szR;
            // 刷新族库粗览器
            fbruiRough.RefreshAll();
            // Visibility follows mdMode on every refresh, which is how a ShowMode change takes
            // effect.
            fbruiRough.Visible = mdMode == Mode.Rough;
            // 刷新族库详细器
            fbduiDetailed.Location = ptR;
            fbduiDetailed.Size = szR;
            fbduiDetailed.RefreshAll();
            fbduiDetailed.Visible = !fbruiRough.Visible;
            // Invalidate triggers a repaint, because the background colour in Pl_Paint depends on
            // mdMode.
            pl.Invalidate();

        }

        /// <summary>
        /// 组件的双击事件（非详细界面切换至详细界面）
        /// </summary>
        /// <param name="sender">调用者</param>
        /// <param name="e">事件</param>
        private void doubleClick(object sender, EventArgs e)
        {
            // 判断是否为单独的正在加载标识
            string nameFather = "";
            // A sender that is none of the three types below keeps the initial name, which matches
            // no case, so f stays null and nothing happens.
            int nIndex = 0;
            WaitingUI wui = sender as WaitingUI;
            if (wui != null)
            {
                nameFather = wui.Father.Name;//起点区域名称
                nIndex = wui.Index;//获取序号，确定在哪个Brief中
            }
            MyLabel ml = sender as MyLabel;
            if (ml != null)
            {
                nameFather = ml.Father.Name;
                nIndex = ml.Index;
            }
            MyPictureBox mpb = sender as MyPictureBox;
            if (mpb != null)
            {
                nameFather = mpb.Father.Name;
                // Picture boxes report their slot through MyIndex rather than Index.
                nIndex = mpb.MyIndex;
            }
            Family f = null;
            // The parent's Name selects the source list. The two grid names set in
            // FamilyBrowsingRoughUI choose FamilyBriefCtrl or FamilyRecommendCtrl, and the third
            // name chooses FamilySameCtrl.
            switch (nameFather)
            {
                case "中央显示区":
                    f = FamilyBriefCtrl.Instance.Familys[nIndex];
                    break;

                case "最新推荐":
                    f = FamilyRecommendCtrl.Instance.Familys[nIndex];
                    break;

                case "同族类库":
                    f = FamilySameCtrl.Instance.Familys[nIndex];
                    break;
                    
            }
            // 非激活状态下双击了非加载标识图片，自动变换至详细界面
            if (f != null && f.IsActive)
            {
                // 变换至详细界面
                ShowMode = Mode.Detailed;
                // 刷新同族类库
                FamilySameCtrl.Instance.RefreshData(f.CategoryID, f.OwnID, f.BIMID);
                // This branch runs only for a family whose IsActive is true. Its details are
                // loaded before RefreshAll, so the detailed browser is laid out and shown after
                // the data is in place.
                FamilyDetailCtrl.Instance.RefreshData(f);
                RefreshAll();
            }
        }

        /// <summary>
        /// 界面上鼠标悬浮事件（底板部分）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void all_MouseMove(object sender, EventArgs e)
        {
            // 清除族库粗览器的信息
            fbruiRough.ClearHover();
        }
        #endregion
    }
}
