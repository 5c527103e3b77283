/*
 * A borderless dialog confirms and starts the download of the current family resource. When
 * RefreshAll runs, it checks the result and offers to open the file or load it into Revit. Each
 * custom button moves between Normal, HighLight, Selected and Disable through the shared mouse
 * handlers, and MouseUp dispatches on the button's Name. Pressing download disables the buttons,
 * hands this form to FamilyDetailCtrl.Instance.DownLoad and starts the waiting bar; RefreshAll
 * re-enables them, stops the bar and checks the file on disk. The form paints its own outline and
 * text-box frames, and the user can drag it by its client area.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Bramenia {
    public class DownloadForm : Form {
        private IContainer components;

        public DownloadForm() {
            InitializeComponent();
        }

        #region WindowsAPI 窗体处理
        private void DownloadForm_Load(object sender, EventArgs e) {
            // Centres the dialog over the main form with integer division: a main form at X=100
            // and 800 wide, with this form 471 wide, gives X = 100 + 329/2 = 264.
            this.Location = new Point(MainForm.Instance.Location.X + (MainForm.Instance.Size.Width - this.Size.Width) / 2, MainForm.Instance.Location.Y + (MainForm.Instance.Size.Height - this.Size.Height) / 2);
            this.BackColor = MainForm.Instance.BackColor;
        }

        /// <summary>
        /// Only the X and 取消 buttons set this flag; it is exposed as IsCancel, and RefreshAll's
        /// catch checks it.
        /// </summary>
        bool bIsCancel;
        public bool IsCancel {
            get { return bIsCancel; }
        }

        /// <summary>
        /// This is the thin waiting bar, which is started when the download begins and stopped by
        /// RefreshAll.
        /// </summary>
        WaitingUI wUI = new WaitingUI();
        #endregion WindowsAPI 窗体处理

        #region WindowsAPI 自定义Button
        /// <summary>
        /// 当光标在按钮上移动时,显示小手效果；
        /// 当光标离开按钮时,将图片设为默认图片
        /// </summary>
        private void button_MouseEnter(object sender, EventArgs e) {
            // A Selected button keeps its state on hover, so a press in progress is not shown as a
            // plain highlight.
            MyButton btn = (MyButton)sender;
            if (btn.MyMode != MyButton.Mode.Disable) {
                btn.Cursor = Cursors.Hand;
                if(btn.MyMode != MyButton.Mode.Selected) {
                   btn.MyMode = MyButton.Mode.HighLight;
                }
            }
        }
        private void button_MouseLeave(object sender, EventArgs e) {
            MyButton btn = (MyButton)sender;
            if(btn.MyMode != MyButton.Mode.Disable) {
                btn.Cursor = Cursors.Arrow;
                if(btn.MyMode != MyButton.Mode.Selected) {
                   btn.MyMode = MyButton.Mode.Normal;
                }
            }
        }
        private void button_MouseUp(object sender, EventArgs e) {
            MyButton btn = (MyButton)sender;
            // Converts the screen cursor position into the button's own coordinates for the bounds
            // test below.
            Point point = btn.PointToClient(Control.MousePosition);

            // MouseUp fires even when the button is released elsewhere. It only acts when the
            // release point is on the button.
            if(point.X >= 0 && point.Y >= 0 && point.X <= btn.Size.Width && point.Y <= btn.Size.Height) {
                if(btn.MyMode == MyButton.Mode.Disable) {
                    return;
                }

                // The cases match the Name strings assigned in InitializeComponent, so renaming a
                // button there breaks dispatch here.
                switch(btn.Name) {
                    case "下载路径":
                        if(btnDownPath.MyMode == MyButton.Mode.Disable) {
                            return;
                        }
                        // Clears the pressed look before the modal folder dialog takes focus.
                        btn.MyMode = MyButton.Mode.Normal;
                        FolderBrowserDialog fbd = new FolderBrowserDialog();
                        // If the dialog is cancelled, the stored download path stays unchanged.
                        if(fbd.ShowDialog() != DialogResult.OK) {
                            return;
                        }
                        // The path is stored on the shared SystemInfo instance, which
                        // InitializeComponent reads to fill tbDownPath.
                        SystemInfo.Instance.DownloadPath = fbd.SelectedPath;
                        this.tbDownPath.Text = SystemInfo.Instance.DownloadPath;
                        break;
                    case "下载":
                        if(btnDownload.MyMode == MyButton.Mode.Disable) {
                            return;
                        }
                        // Both tokens must be non-empty; otherwise the user only sees a login
                        // prompt and nothing is disabled.
                        if (UserCtrl.Instance.Token.Length == 0 || UserCtrl.Instance.sToken.Length == 0) {
                            MessageBox.Show("请先登录！", "提示");
                            return;
                        }
                        // Only the exact string "0" counts as free; any other text, such as "0.0",
                        // takes the paid branch.
                        if (FamilyDetailCtrl.Instance.CurrentFamily.Credit == "0")
                        {
                            // btn is btnDownload here. Disabling both buttons blocks a second
                            // download or a path change until RefreshAll sets them back to Normal.
                            btn.MyMode = MyButton.Mode.Disable;
                            btnDownload.MyMode = MyButton.Mode.Disable;
                            btnDownPath.MyMode = MyButton.Mode.Disable;

                            FamilyDetailCtrl.Instance.DownLoad(this);
                            wUI.Start();
                        }
                        else {
                            MessageBox.Show("该族下载需收费，如需下载请联系客服：000-00000000", "提示");
                        }
                        break;
                    case "X":
                    case "取消":
                        btn.MyMode = MyButton.Mode.Normal;
                        // Set before Close, so an exception RefreshAll hits after the dialog has
                        // closed is not reported.
                        bIsCancel = true;
                        this.Close();
                        break;
                    default:
                        // Any other button name just leaves the pressed state.
                        btn.MyMode = MyButton.Mode.Normal;
                        break;
                }
            }
            else if(btn.MyMode == MyButton.Mode.Selected) {
                // Released outside: the press is cancelled and the button looks as before it.
                btn.MyMode = MyButton.Mode.Normal;
            }
        }

        /// <summary>
        /// 刷新所有控件
        /// </summary>
        public void RefreshAll()
        {
            try
            {
                // When called off the UI thread, the method re-invokes itself through the main
                // form; Invoke blocks the caller until that run finishes.
                if (this.InvokeRequired)
                {
                    DelegateRefresh dr = new DelegateRefresh();
                    dr.mainThread = new DelegateRefresh.refreshDelegate(this.RefreshAll);
                    MainForm.Instance.Invoke(dr.mainThread);
                }
                else {
                    this.btnDownPath.MyMode = MyButton.Mode.Normal;
                    this.btnDownload.MyMode = MyButton.Mode.Normal;
                    this.wUI.Stop();

                    // Success is judged only by whether a file exists at PathResource.
                    string filepath = FamilyDetailCtrl.Instance.CurrentFamily.PathResource;
                    if (File.Exists(filepath)) {
                        // The comparison ignores case, so "RFA" and "rfa" both go down the Revit
                        // path.
                        if (FamilyDetailCtrl.Instance.CurrentFamily.ResourceType.ToLower() == "rfa") {
                            if (MessageBox.Show("下载完成，是否打开族文件？", "提示", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK) {
                                try {
                                    // The active Revit document is saved before another one is
                                    // opened; if Save throws, the user is offered a Save As
                                    // instead.
                                    RevitCtrl.Instance.CommandData.Application.ActiveUIDocument.Document.Save();
                                } catch (Exception ex) {
                                    if (MessageBox.Show("当前文件未保存，是否保存？", "提示", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK) {
                                        SaveFileDialog savefile = new SaveFileDialog();
                                        savefile.CreatePrompt = true;//指示如果用户指定不存在的文件，对话框是否提示用户允许创建该文件。 
                                        savefile.OverwritePrompt = true;//如果文件已经存在，该项目为true的情况下用户保存文件会出现警告提示，替换现有的文件。
                                        savefile.Filter = "所有受支持的文件|*.rvt;*.rfa;*.adsk;*.rte;*.rft|项目文件|*.rvt|族文件|*.rfa|Autodesk 交换文件|*.adsk|样板文件|*.rte|族样板文件|*.rft|所有文件|*.*";
                                        // FilterIndex is one-based, so 2 preselects the 项目文件
                                        // (*.rvt) entry, not the first, combined entry.
                                        savefile.FilterIndex = 2;
                                        savefile.RestoreDirectory = true;//确定在对话框关闭之前是否还原当前目录,这里指向最初选择的路径。
                                        if (savefile.ShowDialog() == DialogResult.OK) {
                                            try {
                                                // The overwrite was already confirmed in the dialog, so
                                                // SaveAs may replace an existing file; the old one stays
                                                // when saving fails.
                                                Autodesk.Revit.DB.SaveAsOptions options = new Autodesk.Revit.DB.SaveAsOptions();
                                                options.OverwriteExistingFile = true;
                                                RevitCtrl.Instance.CommandData.Application.ActiveUIDocument.Document.SaveAs(savefile.FileName, options);
                                            } catch (Exception exp) {
                                                MessageBox.Show(exp.Message, "错误");
                                            }
                                        }
                                    }
                                }
                                // The family opens whether the earlier save succeeded, failed or
                                // was declined.
                                RevitCtrl.Instance.CommandData.Application.OpenAndActivateDocument(filepath);
                            }
                            else if(MessageBox.Show("是否在当前工程中加载？", "提示", MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK){
                                // Declining to open the file but accepting this prompt queues a
                                // DownLoadCompleted request through RevitCtrl instead of calling
                                // Revit directly.
                                RevitCtrl.Instance.Request.Make(RequestId.DownLoadCompleted);
                            }
                        }
                        else {
                            // For non-rfa resources the user only gets a message built as Title +
                            // "." + ResourceType.
                            MessageBox.Show(FamilyDetailCtrl.Instance.CurrentFamily.Title + "." + FamilyDetailCtrl.Instance.CurrentFamily.ResourceType + "下载完成!", "提示");
                        }

                        // The dialog closes only when the file exists; after a failure it stays
                        // open with its buttons re-enabled, so the user can retry.
                        this.Close();
                    }
                    else {
                        MessageBox.Show("下载失败，请重新下载！", "提示");
                    }
                }
            } catch (Exception ex) {
                // A dialog closed meanwhile needs no word.
                if (!bIsCancel) {
                    MessageBox.Show(ex.Message, "错误");
                }
            }
        }

        private void button_MouseDown(object sender, EventArgs e) {
            MyButton btn = (MyButton)sender;
            if(btn.MyMode != MyButton.Mode.Disable) {
                // Selected marks a press that button_MouseUp later completes or cancels.
                btn.MyMode = MyButton.Mode.Selected;
            }
        }
        #endregion WindowsAPI 自定义Button

        #region WindowsAPI 窗体绘图
        protected override void OnPaint(PaintEventArgs pevent) {
            // Draws a 2px outline along the form's edge, since FormBorderStyle is None.
            Pen pen = new Pen(Color.FromArgb(68, 144, 177), 2f);
            Point[] linePoints = { new Point(0, 0), new Point(0, this.Height), new Point(this.Width, this.Height), new Point(this.Width, 0), new Point(0, 0) };
            pevent.Graphics.DrawLines(pen, linePoints);

            Rectangle rect;
            Pen framePen = new Pen(Color.FromArgb(228, 228, 228), 1f);

            // Each frame extends 2px beyond its text box on the left and right and 5px above and
            // below. tbURL at (88,67), 338×20, gives a rectangle at (86,62) sized 342×30.
            rect = new Rectangle(tbURL.Location.X - 2, tbURL.Location.Y - 5, tbURL.Size.Width + 4, tbURL.Size.Height + 10);
            pevent.Graphics.DrawRectangle(framePen, rect);
            rect = new Rectangle(tbName.Location.X - 2, tbName.Location.Y - 5, tbName.Size.Width + 4, tbName.Size.Height + 10);
            pevent.Graphics.DrawRectangle(framePen, rect);
            rect = new Rectangle(tbDownPath.Location.X - 2, tbDownPath.Location.Y - 5, tbDownPath.Size.Width + 4, tbDownPath.Size.Height + 10);
            pevent.Graphics.DrawRectangle(framePen, rect);
            // The pens are created and disposed on every paint.
            pen.Dispose();
            framePen.Dispose();
        }
        #endregion

        #region WindowsAPI 窗体移动处理
        /// <summary>
        /// Holds the cursor's offset inside the form at the moment of the press.
        /// </summary>
        Point ptForm;
        private void form_MouseDown(object sender, MouseEventArgs e) {
            this.ptForm.X = e.X;
            this.ptForm.Y = e.Y;
        }

        private void form_MouseMove(object sender, MouseEventArgs e) {
            // Only dragging with the left button moves the form.
            if(e.Button == MouseButtons.Left) {
                Point point = Control.MousePosition;
                // Keeps the grabbed point under the cursor: a press at (30,10) with the cursor at
                // screen (500,300) puts the form at (470,290).
                point.Offset(-ptForm.X, -ptForm.Y);
                this.Location = point;
            }
        }
        #endregion WindowsAPI 窗体移动处理

        #region 资源释放
        protected override void Dispose(bool disposing) {
            if(disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion 资源释放

        #region WindowsAPI 窗体注册
        /// <summary>
        /// Builds every control in code. Layout flows from firstPoint, and each row moves down by
        /// the text box height plus 20.
        /// </summary>
        private void InitializeComponent() {
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Size = new System.Drawing.Size(471, 250);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.form_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.form_MouseMove);

            this.Load += new System.EventHandler(this.DownloadForm_Load);

            // 1.1 标签
            lbTitle = new Label();
            label2 = new Label();
            label3 = new Label();
            label4 = new Label();

            // 1.2 按钮
            this.btnExit = new MyButton(20, 20);
            this.btnDownPath = new MyButton(65, 30);
            this.btnDownload = new MyButton(135, 40);
            this.btnCancel = new MyButton(135, 40);

            // 1.3 文本框
            tbURL = new TextBox();
            tbName = new TextBox();
            tbDownPath = new TextBox();

            #region 标签
            ((System.ComponentModel.ISupportInitialize)(this.btnDownPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDownload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).BeginInit();
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = false;
            this.lbTitle.Font = new Font("Arial", 16F, FontStyle.Bold);
            this.lbTitle.ForeColor = Color.FromArgb(255,144,0);
            this.lbTitle.BackColor = Color.White;
            this.lbTitle.Location = new System.Drawing.Point(14, 10);
            this.lbTitle.Size = new System.Drawing.Size(80, 30);
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "下载";
            this.lbTitle.TextAlign = ContentAlignment.MiddleLeft;

            this.btnExit.Location = new Point(this.Width - 20 - 20,10);
            this.btnExit.Name = "X";
            this.btnExit.Size = new Size(20,20);
            this.btnExit.TabIndex = 4;
            this.btnExit.TabStop = false;
            this.btnExit.MyFont = new Font("Arial", 8F, FontStyle.Regular);
            this.btnExit.IsTextShow = false;
            this.btnExit.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "popexit.jpg";
            this.btnExit.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnExit.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnExit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnExit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);

            Point firstPoint = new Point(11, lbTitle.Location.Y + lbTitle.Size.Height + 22);
            // 
            // label2
            // 
            this.label2.Location = firstPoint;
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 30);
            this.label2.TabIndex = 1;
            this.label2.Text = "网   址";
            this.label2.TextAlign = ContentAlignment.MiddleCenter;
            this.label2.BorderStyle = BorderStyle.None;
            this.label2.Font = new Font("Arial", 10F, FontStyle.Regular);
            this.label2.ForeColor = Color.FromArgb(51, 51, 51);

            firstPoint.X = firstPoint.X + (label2.Size.Width + 20);
            this.tbURL.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbURL.Location = new System.Drawing.Point(firstPoint.X + 2,firstPoint.Y+5);
            this.tbURL.Name = "网址";
            this.tbURL.Size = new System.Drawing.Size(338,20);
            this.tbURL.Font = new Font("Arial", 12F, FontStyle.Regular);
            this.tbURL.TabIndex = 8;
            this.tbURL.AutoSize = false;
            this.tbURL.BackColor = System.Drawing.Color.White;
            this.tbURL.Text = SystemInfo.Instance.RestServerURL;
            this.tbURL.ReadOnly = true;
            this.tbURL.SelectionStart = tbURL.Text.Length;

            firstPoint.Y = firstPoint.Y + (tbURL.Size.Height + 10 + 10);
            firstPoint.X = firstPoint.X - (label2.Size.Width + 20);
            // 
            // label3
            // 
            this.label3.Location = firstPoint;
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 30);
            this.label3.TabIndex = 2;
            this.label3.Text = "名   称";
            this.label3.TextAlign = ContentAlignment.MiddleCenter;
            this.label3.BorderStyle = BorderStyle.None;
            this.label3.Font = new Font("Arial", 10F, FontStyle.Regular);
            this.label3.ForeColor = Color.FromArgb(51, 51, 51);

            firstPoint.X = firstPoint.X + (label3.Size.Width + 20);
            this.tbName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbName.Location = new System.Drawing.Point(firstPoint.X + 2,firstPoint.Y+5);
            this.tbName.Name = "名称";
            this.tbName.Size = new System.Drawing.Size(338,20);
            this.tbName.Font = new Font("Arial", 12F, FontStyle.Regular);
            this.tbName.AutoSize = false;
            this.tbName.TabIndex = 9;
            this.tbName.BackColor = System.Drawing.Color.White;
            this.tbName.Text = FamilyDetailCtrl.Instance.CurrentFamily.Title;
            this.tbName.ReadOnly = true;
            this.tbName.SelectionStart = tbName.Text.Length;

            firstPoint.Y = firstPoint.Y + (tbName.Size.Height + 10 + 10);
            firstPoint.X = firstPoint.X - (label3.Size.Width + 17);
            // 
            // label4
            // 
            this.label4.Location = firstPoint;
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 30);
            this.label4.TabIndex = 3;
            this.label4.Text = "下载到";
            this.label4.TextAlign = ContentAlignment.MiddleLeft;
            this.label4.BorderStyle = BorderStyle.None;
            this.label4.Font = new Font("Arial", 10F, FontStyle.Regular);
            this.label4.ForeColor = Color.FromArgb(51, 51, 51);

            firstPoint.X = firstPoint.X + (label4.Size.Width + 17);
            this.tbDownPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbDownPath.Location = new System.Drawing.Point(firstPoint.X + 2, firstPoint.Y + 5);
            this.tbDownPath.Name = "下载到";
            this.tbDownPath.Size = new Size(271, 20);
            this.tbDownPath.Font = new Font("Arial", 12F, FontStyle.Regular);
            this.tbDownPath.AutoSize = false;
            this.tbDownPath.TabIndex = 10;
            this.tbDownPath.BackColor = System.Drawing.Color.White;
            this.tbDownPath.Text = SystemInfo.Instance.DownloadPath;
            this.tbDownPath.SelectionStart = tbDownPath.Text.Length;
            this.tbDownPath.ReadOnly = true;

            firstPoint.X = firstPoint.X + (tbDownPath.Size.Width + 2 + 4);
            // 
            // btnDownPath
            // 
            this.btnDownPath.Location = firstPoint;
            this.btnDownPath.Name = "下载路径";
            this.btnDownPath.Size = new System.Drawing.Size(65, 30);
            this.btnDownPath.TabIndex = 5;
            this.btnDownPath.TabStop = false;
            this.btnDownPath.MyFont = new Font("Arial",10F, FontStyle.Regular);
            this.btnDownPath.MyText = "...";
            this.btnDownPath.IsTextShow = false;
            this.btnDownPath.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "浏览.png";
            this.btnDownPath.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnDownPath.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnDownPath.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnDownPath.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            // 
            // btnDownload
            // 
            this.btnDownload.Location = new Point(this.Width/2 + 15, tbDownPath.Location.Y + tbDownPath.Size.Height + 25);
            this.btnDownload.Name = "下载";
            this.btnDownload.Size = new System.Drawing.Size(135, 40);
            this.btnDownload.TabIndex = 6;
            this.btnDownload.TabStop = false;
            this.btnDownload.MyFont = new Font("Arial",10F, FontStyle.Regular);
            this.btnDownload.MyText = "下      载";
            this.btnDownload.IsTextShow = false;
            this.btnDownload.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "弹框下载.png";
            this.btnDownload.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnDownload.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnDownload.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnDownload.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new Point(this.Width/2 - 135 - 15, tbDownPath.Location.Y + tbDownPath.Size.Height + 25);
            this.btnCancel.Name = "取消";
            this.btnCancel.Size = new System.Drawing.Size(135, 40);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.TabStop = false;
            this.btnCancel.MyFont = new Font("Arial", 10F, FontStyle.Regular);
            this.btnCancel.MyText = "取      消";
            this.btnCancel.IsTextShow = false;
            this.btnCancel.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "弹框取消.png";
            this.btnCancel.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnCancel.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnCancel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnCancel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            // 
            // wUI
            // 
            wUI = new WaitingUI();
            wUI.Location = new Point(10, btnDownload.Location.Y - 15);
            wUI.Size = new Size(this.Width - 20, 8);
            #endregion 标签

            #region 窗体
            this.Controls.Add(wUI);
            this.Controls.Add(tbDownPath);
            this.Controls.Add(tbName);
            this.Controls.Add(tbURL);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnDownload);
            this.Controls.Add(this.btnDownPath);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(label4);
            this.Controls.Add(label3);
            this.Controls.Add(label2);
            this.Controls.Add(lbTitle);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "DownloadForm";
            this.Text = "DownloadForm";
            ((System.ComponentModel.ISupportInitialize)(this.btnDownPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDownload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
            #endregion 窗体
        }
        #endregion WindowsAPI 窗体注册

        #region 界面绘制
        // 1.1 标签
        Label lbTitle;
        Label label2;
        Label label3;
        Label label4;

        // 1.2 按钮
        MyButton btnExit;
        /// <summary>
        /// btnDownPath and btnDownload are the buttons RefreshAll sets back to Normal after a
        /// download.
        /// </summary>
        MyButton btnDownPath;
        MyButton btnDownload;
        MyButton btnCancel;

        // 1.3 文本框
        TextBox tbURL;
        TextBox tbName;
        TextBox tbDownPath;
        #endregion 界面绘制
    }
}
