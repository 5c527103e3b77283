/*
 * Lays out a fixed grid of FamilyBriefUnitUI tiles inside one panel and tracks which tile is under
 * the mouse. The constructor works out one tile size from the panel size, the margins and a
 * 10-pixel gap. It then creates rows times columns tiles, each told its list index so that mouse
 * events can be traced back to it. RefreshAll refreshes every tile on the UI thread and, in
 * ShowEmptyNote mode, shows a centred label when no tile is active. all_MouseMove moves the hover
 * border to the tile under the mouse and clears it in grids registered through
 * AddClearStatusFriend.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    class FamilyBriefUI
    {
        #region 自维护数据

        #region 属性
        /// <summary>
        /// Only ShowEmptyNote lets RefreshAll show the empty-data label.
        /// </summary>
        private Mode md = Mode.HideEmptyNote;

        /// <summary>
        /// Position in listUnit of the tile last given a hover border, or -1 when there is none.
        /// </summary>
        private int nOldIndex = -1;
        public Mode MD
        {
            get { return md; }
            set { md = value; }
        }
        /// <summary>
        /// A new value first removes the border from the tile recorded before; other grids set -1
        /// to clear this grid's hover.
        /// </summary>
        public int HoverOldIndex
        {
            get { return nOldIndex; }
            set
            {
                if ((nOldIndex != -1) && (nOldIndex != value))
                {
                    listUnit[nOldIndex].IsShowBorder = false;
                    listUnit[nOldIndex].Invalidate();
                }
                nOldIndex = value;
            }
        }
        public float FamilyNameOffsetX
        {
            set
            {
                for (int nIndex = 0; nIndex < UIUnit.Count; nIndex++)
                {
                    UIUnit[nIndex].NameOffsetX = value;
                }
            }
        }
        public bool Visible
        {
            get { return pl.Visible; }
            set { pl.Visible = value; }
        }
        /// <summary>
        /// Each assignment adds the handler to the Click events of every tile's panel, picture and
        /// name label; assigning again adds it a second time rather than replacing it.
        /// </summary>
        public EventHandler DoubleClick
        {
            set
            {
                for (int nIndex = 0; nIndex < listUnit.Count; nIndex++)
                {
                    listUnit[nIndex].DoubleClick = value;
                }
            }
        }
        public Color BackColor
        {
            set { pl.BackColor = value; }
        }
        public int DisplayCount
        {
            get { return nRowCnt * nColumnCnt; }
        }
        public List<FamilyBriefUnitUI> UIUnit
        {
            get { return listUnit; }
        }
        public string Name
        {
            get { return strName; }
            set { strName = value; }
        }
        #endregion

        private string strName;

        #region 集合
        /// <summary>
        /// Grids whose hover border is cleared whenever the mouse moves over this one.
        /// </summary>
        private List<FamilyBriefUI> listClearStatusFriends;
        #endregion

        #region 控件
        MyPanel pl;
        MyLabel lb;
        #endregion

        #region 布局
        private Point ptLocation;
        private int nRowCnt;
        private int nColumnCnt;
        private int nEdgeSpacingVT;
        /// <summary>
        /// The constructor overwrites both margins, while the gap between tiles stays 10.
        /// </summary>
        private int nEdgeSpacingHZ = 10;
        private int nEdgeSpaceingBetween = 10;
        #endregion

        #endregion

        #region 作为容器
        private List<FamilyBriefUnitUI> listUnit;
        #endregion

        #region 自维护方法-构造函数
        /// <summary>
        /// 构造函数-2
        /// 基于自身[ 矩阵 ]布局的Panel集合列，用于显示构件库[ 即 ]构件列表缩略图集合。
        /// </summary>
        /// <param name="fatherC">父控件Controls属性</param>
        /// <param name="ptLoc">自身坐标位置</param>
        /// <param name="size">自身尺寸</param>
        /// <param name="nRows">规划行数</param>
        /// <param name="nColumns">规划列数</param>
        /// <param name="nESHZ">基于自身水平边间距</param>
        /// <param name="nESVT">基于自身垂直边间距</param>
        public FamilyBriefUI(Control.ControlCollection fatherC, Point ptLoc, System.Drawing.Size size, int nRows, int nColumns, int nESHZ, int nESVT)
        {
            //自身设计
            pl = new MyPanel();
            pl.Name = "FamilyBriefUI";
            pl.Location = ptLoc;
            pl.BackColor = Color.FromArgb(100, 245, 245, 245);
            pl.BorderStyle = BorderStyle.None;
            pl.Size = size;
            pl.MouseMove += all_MouseMove;
            lb = new MyLabel();
            lb.Visible = false;
            lb.Location = new Point(0, (size.Height - 30) / 2);
            lb.Font = new Font("微软雅黑", 14, FontStyle.Regular);
            lb.ForeColor = Color.FromArgb(0, 0, 0);
            lb.BackColor = Color.FromArgb(245, 245, 245);
            lb.MyText = "暂无相关数据！";
            lb.Size = new Size(size.Width, 30);
            lb.MyMode = MyLabel.Mode.Middle;
            lb.BorderStyle = BorderStyle.None;
            lb.RefreshAll();
            pl.Controls.Add(lb);

            //管理集合
            listUnit = new List<FamilyBriefUnitUI>();
            listClearStatusFriends = new List<FamilyBriefUI>();

            //布局接管
            this.ptLocation = ptLoc;
            this.nRowCnt = nRows;
            this.nColumnCnt = nColumns;
            nEdgeSpacingHZ = nESHZ;
            nEdgeSpacingVT = nESVT;
            //基于内累加器设计 - 计算FamilyBriefUnitUI尺寸
            int nWidth = (size.Width - (nEdgeSpacingHZ * 2 + nEdgeSpaceingBetween * (nColumnCnt - 1))) / nColumnCnt;
            // Tiles share what is left after two margins and the gaps between them, using integer
            // division. Width 900, margin 10 and 4 columns give (900 - (20 + 30)) / 4 = 212;
            // height 500, margin 20 and 2 rows give (500 - (40 + 10)) / 2 = 225.
            int nHeight = (size.Height - (nEdgeSpacingVT * 2 + nEdgeSpaceingBetween * (nRowCnt - 1))) / nRowCnt;
            Size sizeUnit = new Size(nWidth, nHeight);

            //构件构件简略UI对象
            int nRow = -1;
            // Tiles are made row by row: nRow starts at -1 and steps up whenever the column wraps
            // to 0. With the sizes above, index 5 sits at column 1, row 1, at x = 10 + 222 = 232
            // and y = 20 + 235 = 255.
            for (int nIndex = 0, nLimit = nRowCnt * nColumnCnt; nIndex < nLimit; nIndex++)
            {
                int nCol = nIndex % nColumnCnt;
                if (nCol == 0)
                {
                    nRow++;
                }
                int nX = nCol * (nEdgeSpaceingBetween + nWidth) + nEdgeSpacingHZ;
                int nY = nRow * (nEdgeSpaceingBetween + nHeight) + nEdgeSpacingVT;
                FamilyBriefUnitUI fwUI = new FamilyBriefUnitUI(pl.Controls, new Point(nX, nY), sizeUnit, 1);
                // The name, eye value, picture and logo set here remain until callers overwrite
                // them.
                fwUI.Father = this;
                fwUI.FamilyName = "混凝土搅拌运输车";
                fwUI.EyeValue = "100";
                fwUI.PicturePath = SystemInfo.Instance.ImageResourcePath + "small.jfif";
                fwUI.FirmLogo = SystemInfo.Instance.ImageResourcePath + "logo3D.jpg";
                // Tile children report mouse moves here, so hover tracking also works over
                // pictures and labels.
                fwUI.MouseMove = all_MouseMove;
                fwUI.Visible = true;
                // Must equal the position in listUnit, because the mouse handler uses it to look
                // tiles up.
                fwUI.Index = nIndex;
                listUnit.Add(fwUI);
            }

            //作为容器
            fatherC.Add(pl);
        }
        public void ResetAllFont(Font FamilyNameFont)
        {
            listUnit.ForEach((FamilyBriefUnitUI fbuUI) => { fbuUI.FamilyNameFont = FamilyNameFont; });
        }
        #endregion

        #region 外界调用方法
        public void RefreshAll()
        {
            try
            {
                //[安全机制]
                //当Control位于不同的线程中，为了线程安全而不是直接调用Control而是调用Control.Invoke
                if (pl.InvokeRequired)
                {
                    // Off the UI thread, the method runs itself again on the main form's thread
                    // and returns.
                    DelegateRefresh dr = new DelegateRefresh();
                    dr.mainThread = new DelegateRefresh.refreshDelegate(RefreshAll);
                    MainForm.Instance.Invoke(dr.mainThread);
                    return;
                }
                else
                {
                    int nCnt = 0;
                    listUnit.ForEach((FamilyBriefUnitUI fbuUI) =>
                    {
                        fbuUI.RefreshUI();
                        //基于总数提示无相关数据逻辑
                        if (fbuUI.IsActive)
                        {
                            nCnt++;
                        }
                    });
                    // In HideEmptyNote mode the label's visibility is left unchanged.
                    if (md == Mode.ShowEmptyNote)
                    {
                        if (nCnt == 0)
                        {
                            lb.Visible = true;
                        }
                        else
                        {
                            lb.Visible = false;
                        }
                        lb.Invalidate();
                    }
                }
            }
            catch (Exception exp)
            {
            }
        }
        /// <summary>
        /// Registration works one way: for two grids to clear each other, each must add the other.
        /// </summary>
        public void AddClearStatusFriend(FamilyBriefUI friend)
        {
            listClearStatusFriends.Add(friend);
        }
        #endregion

        #region 自维护方法-控件事件
        void all_MouseMove(object sender, EventArgs e)
        {
            for (int nI = 0; nI < listClearStatusFriends.Count; nI++)
            {
                listClearStatusFriends[nI].HoverOldIndex = -1;
            }

            #region 构件预览通层MyPanel
            // This local pl shadows the grid's panel field. The grid's own panel only drops the
            // old border, while a tile panel gets the border and becomes the recorded hover.
            MyPanel pl = sender as MyPanel;
            if (pl != null)
            {
                if (pl.Name == "FamilyBriefUI")
                {
                    if ((nOldIndex != -1) && (nOldIndex != pl.Index))
                    {
                        listUnit[nOldIndex].IsShowBorder = false;
                        listUnit[nOldIndex].Invalidate();
                    }
                }
                else
                {
                    if (!listUnit[pl.Index].IsShowBorder)
                    {
                        listUnit[pl.Index].IsShowBorder = true;
                        listUnit[pl.Index].Invalidate();
                    }
                    if ((nOldIndex != -1) && (nOldIndex != pl.Index))
                    {
                        listUnit[nOldIndex].IsShowBorder = false;
                        listUnit[nOldIndex].Invalidate();
                    }
                    nOldIndex = pl.Index;
                }
            }
            #endregion

            #region 构件预览底层MyPictureBox MyLabel
            // Handles a picture or label inside a tile, found through its parent panel's name and
            // Index.
            Control cl = sender as Control;
            if (cl != null)
            {
                pl = cl.Parent as MyPanel;
                if ((pl != null) && (pl.Name == "FamilyBriefUnitUI"))
                {
                    if (!listUnit[pl.Index].IsShowBorder)
                    {
                        listUnit[pl.Index].IsShowBorder = true;
                        listUnit[pl.Index].Invalidate();
                    }
                    if ((nOldIndex != -1) && (nOldIndex != pl.Index))
                    {
                        listUnit[nOldIndex].IsShowBorder = false;
                        listUnit[nOldIndex].Invalidate();
                    }
                    nOldIndex = pl.Index;
                }
            }
            #endregion
        }
        #endregion

        public enum Mode
        {
            ShowEmptyNote,//当无选项时显示显示暂无数据。
            HideEmptyNote,//基于主窗口消除暂无数据。
        }

    }
}
