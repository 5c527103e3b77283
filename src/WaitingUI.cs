/*
 * Draws a waiting indicator on a picture box, driven by a 10-millisecond timer that Start and Stop
 * turn on and off. In Normal mode each tick slides a bar back and forth along the top; in Circle
 * mode each tick steps through the frames of a GIF. While the control is visible, UI is set and
 * CheckPath is non-empty, each tick also checks that file. Once it exists and loads, the tick
 * calls RefreshPic on the UI object and RefreshAll on the object given through PSLUI.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Bramenia
{
    class WaitingUI : PictureBox
    {
        #region 变量区
        /// <summary>
        /// Loaded once per instance; its frame count bounds the frame index used in Circle mode.
        /// </summary>
        Image image = Image.FromFile(SystemInfo.Instance.ImageResourcePath + "loading.gif");
        FrameDimension fd;
        System.Timers.Timer tTimer = new System.Timers.Timer();
        private int nCnt;
        /// <summary>
        /// This is the bar's left edge in Normal mode and the current frame in Circle mode.
        /// </summary>
        private int nPos;
        /// <summary>
        /// This is the step per tick in Normal mode, flipped between +5 and -5 at the ends of the
        /// track.
        /// </summary>
        private int nIncrease = 5;
        /// <summary>
        /// This is the bar's length as a share of the client width.
        /// </summary>
        private float fHZShare = 0.3f;
        /// <summary>
        /// Normal mode draws the bar only after Start; Stop does not clear this flag.
        /// </summary>
        private bool bIsStart = false;
        private int nIndex = -1;

        // 参数
        public enum Mode { Normal, Circle };
        private Mode mode;
        private FamilyBriefUnitUI fbUI;
        private PictureShowListUI pslUI;
        private FamilyBriefUI father;
        /// <summary>
        /// An empty path turns off the file check in the timer tick.
        /// </summary>
        private string strCheckPath = "";
        private static object LockObject = new object();
        #endregion

        #region 属性区
        public int Index
        {
            get { return nIndex; }
            set { nIndex = value; }
        }
        public FamilyBriefUI Father
        {
            get { return father; }
            set { father = value; }
        }
        public string CheckPath
        {
            set { strCheckPath = value; }
        }
        public FamilyBriefUnitUI UI
        {
            set { fbUI = value; }
        }
        public PictureShowListUI PSLUI
        {
            set { pslUI = value; }
        }
        public Mode MyMode
        {
            get { return mode; }
            set { mode = value; }
        }
        #endregion

        #region 方法区
        /// <summary>
        /// 计时器初始化
        /// </summary>
        public WaitingUI() 
        {
            tTimer.Interval = 10;
            tTimer.Enabled = true;
            tTimer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
            tTimer.AutoReset = true;
            tTimer.SynchronizingObject = this;
            // The timer is left stopped after setup, so nothing animates until Start is called.
            tTimer.Stop();

            // Frames are counted along the image's first frame dimension. Circle mode wraps nPos
            // by this count.
            fd = new FrameDimension(this.image.FrameDimensionsList[0]);
            this.nCnt = this.image.GetFrameCount(fd);
        }

        /// <summary>
        /// 下载进度条启动
        /// </summary>
        public void Start() 
        {
            // The bar starts just off the left edge, ending at x 0: for a 200-pixel-wide control
            // it is 60 pixels long and starts at -60.
            if (this.mode == WaitingUI.Mode.Normal)
            {
                nPos = -(int)(this.ClientRectangle.Width * fHZShare);
            }
            else
            {
                nPos = 0;
            }
            tTimer.Start();
            bIsStart = true;
        }

        /// <summary>
        /// 下载进度条停止
        /// </summary>
        public void Stop() 
        {
            this.tTimer.Stop();
            
            // The position is reset without clearing bIsStart. In Normal mode the bar is redrawn
            // from -60 to 0 for a 200-pixel width, out of sight; Circle mode returns to frame 0.
            if (this.mode == WaitingUI.Mode.Normal)
            {
                nPos = -(int)(this.ClientRectangle.Width * fHZShare);
            }
            else
            {
                nPos = 0;
            }
            
            this.Invalidate();
        }

        /// <summary>
        /// 控件内部定时器
        /// </summary>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Once the spinner has a handle, the timer raises this tick on the window's thread
            // through SynchronizingObject. The static lock serialises ticks across all instances.
            lock (LockObject)
            {
                if (this.mode == WaitingUI.Mode.Normal)
                {
                    // Bounce: with a width of 200, the bar moves right 5 pixels a tick until nPos
                    // passes 200, then left until nPos drops below -60.
                    if (nPos > this.Width)
                    {
                        nIncrease = -5;
                    }

                    if (nPos < -(int)(this.ClientRectangle.Width * fHZShare))
                    {
                        nIncrease = 5;
                    }
                    nPos = nPos + nIncrease;
                }
                else
                {
                    // In Circle mode nPos cycles through the GIF frames; it is written once, already
                    // wrapped, so a paint never reads a frame index equal to the frame count.
                    nPos = (nPos + 1) % nCnt;
                }

                

                // 自动将等待图片换成传入的有效图片路径，用于图片的自动替换，只能做请求服务器中已经下好的图
                if (this.Visible && fbUI != null && strCheckPath.Length > 0)
                {
                    try
                    {
                        // The refresh is triggered only when the file also loads, so a partly
                        // written file keeps the spinner running.
                        if (System.IO.File.Exists(strCheckPath))
                        {
                            // 要先验证图片是否完整才可以赋值，否则卡下载图片；主要是验证图片完整性
                            try
                            {
                                if (Common.GetImageFromFile(strCheckPath) != null)
                                {
                                    // 刷新族的图片
                                    if (fbUI != null)
                                    {
                                        fbUI.RefreshPic();
                                    }

                                    // 刷新图片展示列表
                                    if (pslUI != null)
                                    {
                                        pslUI.RefreshAll();
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            this.Visible = true;
                        }
                    }
                    catch (Exception) { }
                }
                // Repaints on every tick to show the next position or frame.
                this.Invalidate();
            }
        }

        /// <summary>
        /// 绘制方法
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent) 
        {
            if (this.mode == WaitingUI.Mode.Normal)
            {
                // 绘制背景直线
                Pen penBack = new Pen(Color.White, this.ClientRectangle.Height);
                Pen pen = new Pen(Color.FromArgb(0, 153, 0), this.ClientRectangle.Height);
                pen.DashStyle = DashStyle.Solid;
                // A white stroke along y 0, as thick as the client height, clears the track before
                // the green bar is drawn over it.
                pevent.Graphics.DrawLine(penBack, new Point(0, 0), new Point(this.ClientRectangle.Width, 0));

                // 绘制正常直线
                if (bIsStart)
                {
                    pevent.Graphics.DrawLine(pen, new Point(nPos, 0), new Point(nPos + (int)(this.ClientRectangle.Width * fHZShare), 0));
                }
                penBack.Dispose();
                pen.Dispose();
            }
            else
            {
                // A fixed source rectangle of the chosen frame is drawn into the largest centred
                // square: a 300 x 200 control gets a 200-pixel square at (50, 0).
                image.SelectActiveFrame(this.fd, this.nPos);

                // 获取绘制大小
                Rectangle rectFrame = new Rectangle(21, 23, 153, 152);

                int nMinLength = this.ClientRectangle.Width > this.ClientRectangle.Height ? 
                    this.ClientRectangle.Height : this.ClientRectangle.Width;
                Rectangle rectDraw = new Rectangle((this.ClientRectangle.Width - nMinLength) / 2,
                                            (this.ClientRectangle.Height - nMinLength) / 2, nMinLength, nMinLength);

                // 绘制图形
                pevent.Graphics.DrawImage(image, rectDraw, rectFrame, GraphicsUnit.Pixel);
            }
        }
        #endregion
    }
}
