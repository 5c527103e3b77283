/*
 * Lays out a family browsing panel with a 3-by-4 grid of family briefs on the left, a 4-by-1
 * recommend column with a title label to its right, and a page control centred under the grid.
 * CalculateGeometryInformation derives every position and size from the panel size and the spacing
 * and share fields. RefreshUI then copies those values into the child controls, so any change of
 * Location or Size takes effect only after RefreshAll. The constructor binds the grid and the page
 * control to FamilyBriefCtrl.Instance and the recommend column to FamilyRecommendCtrl.Instance,
 * then loads the first root category.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    /// <summary>
    /// 族库粗览界面
    /// </summary>
    class FamilyBrowsingRoughUI
    {
        #region 成员变量
        /// <summary>
        /// 族库粗览界面承载变量
        /// </summary>
        private Panel pl;
        /// <summary>
        /// 族库中央显示区
        /// </summary>
        private FamilyBriefUI fbuiMiddleShow;
        /// <summary>
        /// 族库最新推荐
        /// </summary>
        private FamilyBriefUI fbuiRecommendShow;
        /// <summary>
        /// 页码控制区
        /// </summary>
        private PageControl pcPageCtrl;
        /// <summary>
        /// 最新推荐文本标签
        /// </summary>
        private MyLabel lbRecommendShow;
        /// <summary>
        /// 页码控制区与中央显示区之间的距离
        /// </summary>
        private int nEdgeSpacePCWithMS = 20;
        /// <summary>
        /// 中央显示区与最新推荐之间的距离
        /// </summary>
        private int nEdgeSpaceMSWithRS = 20;
        /// <summary>
        /// 可用界面与内容水平边界距离
        /// </summary>
        private int nEdgeSpaceHZ;
        /// <summary>
        /// 可用界面与内容竖直边界距离
        /// </summary>
        private int nEdgeSpaceVT;
        /// <summary>
        /// 最新推荐文本标题与最新推荐显示界面之间的距离
        /// </summary>
        private int nEdgeSpaceRSWithRSName;
        /// <summary>
        /// 族简要显示区水平份额
        /// </summary>
        private float fHZMSShare = 0.823f;
        /// <summary>
        /// 族简要显示区竖直份额
        /// </summary>
        private float fVTMSShare = 0.94f; 
        /// <summary>
        /// 整个控制器位置
        /// </summary>
        private Point ptPL;
        /// <summary>
        /// 中央显示区位置
        /// </summary>
        private Point ptMS;
        /// <summary>
        /// 最新推荐位置
        /// </summary>
        private Point ptRS;
        /// <summary>
        /// 中央显示区顶部中点位置
        /// </summary>
        private Point ptPCTopCenter;
        /// <summary>
        /// 最新推荐标题位置
        /// </summary>
        private Point ptRSName;
        /// <summary>
        /// 整个控制器大小
        /// </summary>
        private Size szPL;
        /// <summary>
        /// 中央显示区大小
        /// </summary>
        private Size szMS;
        /// <summary>
        /// 最新推荐大小
        /// </summary>
        private Size szRS;
        /// <summary>
        /// 页码控制区大小
        /// </summary>
        private Size szPC;
        /// <summary>
        /// 最新推荐标题大小
        /// </summary>
        private Size szRSName;
        #endregion
        #region 成员变量的访问器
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
                // Only stores the value; the panel moves when RefreshAll reaches RefreshUI.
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
                // Only stores the size; CalculateGeometryInformation derives every child rectangle
                // from it on the next RefreshAll.
                szPL = value;
            }
        }
        /// <summary>
        /// 是否可见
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
        /// 设置双击事件
        /// </summary>
        public EventHandler DoubleClick
        {
            set
            {
                // Both grids get the same handler, which can tell them apart through the Name each
                // grid is given in the constructor.
                fbuiMiddleShow.DoubleClick = value;
                fbuiRecommendShow.DoubleClick = value;
            }
        }
        #endregion
        #region 成员函数
        /// <summary>
        /// 初始化族库粗览界面
        /// </summary>
        /// <param name="fatherC">父容器</param>
        /// <param name="ptPos">控件的初始位置</param>
        /// <param name="size">控件的大小</param>
        public FamilyBrowsingRoughUI(Control.ControlCollection fatherC, Point ptPos, Size size)
        {
            #region 承载变量
            // 初始化成员变量
            pl = new Panel();
            // The chained assignment puts the start position on both the panel and ptPL, and every
            // later RefreshUI call reapplies ptPL.
            pl.Location = ptPL = ptPos;
            pl.BackColor = Color.FromArgb(245, 245, 245);
            pl.BorderStyle = BorderStyle.None;
            pl.Size = szPL = size;
            // Moving over bare panel background outside the grids goes to all_MouseMove, which
            // resets hover in both grids.
            pl.MouseMove += all_MouseMove;
            // The strip drawn here uses ptRS and szRS, so it follows the recommend column after
            // each relayout.
            pl.Paint += Pl_Paint;//设置最新推荐的背景     
            #endregion
            #region 初始化控件
            // 几何信息
            CalculateGeometryInformation();
            // 以下为内部控件
            // 中央显示区
            fbuiMiddleShow = new
                FamilyBriefUI(pl.Controls,       // 父容器
                ptMS,                            // 位置
                szMS,                            // 大小
                nRows: 3,                         // 行数
                nColumns: 4,                      // 列数
                nESHZ: 0,                         // 水平边间距
                nESVT: 0);                        // 垂直边间距
            // The double-click handler in FamilyBrowsingUI matches this exact Name to read from
            // FamilyBriefCtrl.Instance.Familys, so the two strings must stay identical.
            fbuiMiddleShow.Name = "中央显示区";
            fbuiMiddleShow.ResetAllFont(new Font("微软雅黑", 10f, FontStyle.Regular));//设置字体大小
            fbuiMiddleShow.BackColor = Color.FromArgb(245, 245, 245);
            fbuiMiddleShow.MD = FamilyBriefUI.Mode.ShowEmptyNote;
            fbuiMiddleShow.FamilyNameOffsetX = 3f;
            fbuiMiddleShow.RefreshAll();
            // Registers this grid with the singleton, so later FamilyBriefCtrl.RefreshData calls
            // fill this grid.
            FamilyBriefCtrl.Instance.BriefUI = fbuiMiddleShow;// 为数据控制器绑定UI


            // 最新推荐
            fbuiRecommendShow = new
                FamilyBriefUI(pl.Controls,        // 父容器
                ptRS,                             // 位置
                szRS,                             // 大小
                nRows: 4,                         // 行数
                nColumns: 1,                      // 列数
                nESHZ: 15,                        // 水平边间距
                nESVT: 0);                        // 垂直边间距
            // The double-click handler matches this Name to read from
            // FamilyRecommendCtrl.Instance.Familys.
            fbuiRecommendShow.Name = "最新推荐";
            fbuiRecommendShow.ResetAllFont(new Font("微软雅黑", 8f, FontStyle.Regular));//设置字体大小
            fbuiRecommendShow.BackColor = Color.FromArgb(255, 255, 255);
            fbuiRecommendShow.FamilyNameOffsetX = 1f;
            fbuiRecommendShow.RefreshAll();
            FamilyRecommendCtrl.Instance.RecommendUI1 = fbuiRecommendShow; // 绑定UI

            //为了在这两个UI内不使用双链表来存储数据，必须接通这两个UI
            fbuiMiddleShow.AddClearStatusFriend(fbuiRecommendShow);
            // Each grid is registered with the other, so the link runs in both directions.
            fbuiRecommendShow.AddClearStatusFriend(fbuiMiddleShow);

            // 页码控制区
            pcPageCtrl = new
                PageControl(pl.Controls,          // 父容器
                ptPCTopCenter,                    // 顶部中点位置
                szPC.Height,                      // 高度
                nESHZ: 5,                         // 水平边间距
                nESVT: 0);                        // 垂直边间距
            // The control starts with zero pages and page 0 before any family data is loaded.
            pcPageCtrl.MaxPage = 0;
            pcPageCtrl.Height = szPC.Height;
            pcPageCtrl.TopCenterPosition = ptPCTopCenter;
            pcPageCtrl.CurShowPage = 0;
            pcPageCtrl.RefreshUI();
            // The page control is bound to the same FamilyBriefCtrl instance as the central grid.
            FamilyBriefCtrl.Instance.PageCtrl = pcPageCtrl; // 为数据控制器绑定页码控制器UI

            // 最新推荐
            lbRecommendShow = new MyLabel();
            lbRecommendShow.MyText = "最新推荐";
            lbRecommendShow.Location = ptRSName;
            lbRecommendShow.Font = new Font("微软雅黑", 11f, FontStyle.Regular);
            lbRecommendShow.Size = szRSName;
            lbRecommendShow.ForeColor = Color.FromArgb(51, 51, 51);
            lbRecommendShow.BackColor = Color.FromArgb(255, 255, 255);
            lbRecommendShow.MyMode = MyLabel.Mode.Left;
            lbRecommendShow.BorderStyle = BorderStyle.None;
            lbRecommendShow.OffsetX = 18;
            pl.Controls.Add(lbRecommendShow);
            lbRecommendShow.RefreshAll();
            #endregion
            // The panel joins the parent only after all of its children have been added.
            fatherC.Add(pl);

            // 为族库数据控制系统刷入第一个分类数据
            try
            {
                // Loads the stored page of the first root category. Any exception, such as one
                // from indexing an empty RootCategory, is swallowed, and the panel is left without
                // data.
                FamilyBriefCtrl.Instance.RefreshData
                    (CategoryCtrl.Instance.RootCategory[0].ID,
                    CategoryCtrl.Instance.RootCategory[0].OwnerID,
                    CategoryCtrl.Instance.RootCategory[0].CurSelPage,// 页数
                    FamilyBriefCtrl.StoreStyle.ByCategory);
            }
            catch (Exception)
            {
                // 一般而言，此处不会引发异常
            }
                
        }

        private void Pl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                //首先绘制最新推荐的背景，
                // The strip starts right under the recommend grid and is 10 pixels high, so the
                // white background carries on below it.
                Rectangle rect = new Rectangle(ptRS.X, ptRS.Y + szRS.Height, szRS.Width, 10);
                // The brush is disposed right after the fill; any drawing exception is swallowed
                // by the catch below.
                SolidBrush brush = new SolidBrush(Color.FromArgb(255, 255, 255));
                e.Graphics.FillRectangle(brush, rect);            
                brush.Dispose();
            }
            catch (Exception)
            {
                // 一般而言，除了测试环境外此处永远不会造成问题
            }
        }

        /// <summary>
        /// 在界面上的鼠标移动（底板部分）
        /// </summary>
        /// <param name="sender">事件发起者</param>
        /// <param name="e">事件</param>
        private void all_MouseMove(object sender, EventArgs e)
        {
            // Setting -1 on both grids clears their hover index, the same step ClearHover
            // performs.
            fbuiMiddleShow.HoverOldIndex = -1;
            fbuiRecommendShow.HoverOldIndex = -1;
        }

        /// <summary>
        /// 刷新族库粗览界面
        /// </summary>
        public void RefreshAll()
        {
            // Geometry must be recomputed first, because RefreshUI only copies the computed fields
            // into the controls.
            CalculateGeometryInformation();
            RefreshUI();
        }

        /// <summary>
        /// 清除族库粗览界面中的悬停显示
        /// </summary>
        public void ClearHover()
        {
            // Same reset as all_MouseMove, exposed so the enclosing browsing view can clear hover.
            fbuiMiddleShow.HoverOldIndex = -1;
            fbuiRecommendShow.HoverOldIndex = -1;
        }

        /// <summary>
        /// 计算几何信息
        /// </summary>
        private void CalculateGeometryInformation()
        {
            // nEdgeSpaceHZ, nEdgeSpaceVT and nEdgeSpaceRSWithRSName are never assigned in this
            // class, so they stay 0 and the grid starts at the panel's top-left. For a 1000 by 600
            // panel, the grid width is ceil((1000 - 20) * 0.823) = 807 and the height is
            // (int)((600 - 20) * 0.94) = 545.
            ptMS = new Point(nEdgeSpaceHZ,nEdgeSpaceVT);
            szMS = new Size
                ((int)Math.Ceiling((szPL.Width - 2 * nEdgeSpaceHZ - nEdgeSpaceMSWithRS) * fHZMSShare), //水平大小
                (int)((szPL.Height - 2 * nEdgeSpaceVT - nEdgeSpacePCWithMS)*fVTMSShare));//垂直大小

            //页码控制器数据修正
            ptPCTopCenter = new Point
                (x: ptMS.X + szMS.Width / 2,
                y: ptMS.Y + szMS.Height + nEdgeSpacePCWithMS);
            // The width stays 0 because only szPC.Height is passed on to the page control.
            szPC = new Size(0, 30);//默认为30的高度

            //最新推荐数据矫正
            ptRSName = new Point(ptMS.X + szMS.Width + nEdgeSpaceMSWithRS, nEdgeSpaceVT);
            // The title takes the width the grid and the 20-pixel gap leave over. In the 1000-wide
            // example it sits at x 827 and is 1000 - 20 - 807 = 173 wide and 25 high.
            szRSName = new Size(szPL.Width - 2 * nEdgeSpaceHZ - nEdgeSpaceMSWithRS - szMS.Width, 25);
            ptRS = new Point(ptRSName.X, ptRSName.Y + szRSName.Height);
            // The column starts under the 25-pixel title and takes the panel height less that
            // title and 9 pixels: 600 - 25 - 9 = 566 in the example. The white strip Pl_Paint
            // draws begins at its bottom edge, y 591.
            szRS = new Size(szRSName.Width, szPL.Height - 2 * nEdgeSpaceVT - nEdgeSpaceRSWithRSName - szRSName.Height-9);//rs是recommand show的缩写

        }

        /// <summary>
        /// 刷新UI
        /// </summary>
        private void RefreshUI()
        {
            // Copies the stored layout back onto the panel. The grids and the page control then
            // redraw, and the page control also receives the new top centre.
            pl.Location = ptPL;
            pl.Size = szPL;
            fbuiMiddleShow.RefreshAll();
            fbuiRecommendShow.RefreshAll();
            pcPageCtrl.TopCenterPosition = ptPCTopCenter;
            pcPageCtrl.ResetData = true;
            pcPageCtrl.RefreshUI();
            lbRecommendShow.Location = ptRSName;
            lbRecommendShow.Size = szRSName;
        }
        #endregion
    }
}
