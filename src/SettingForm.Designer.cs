using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Bramenia
{
    partial class SettingForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lbTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbImagePath;
        private System.Windows.Forms.TextBox tbDownloadPath;
        private MyButton btnExit;
        private MyButton btnImageFolder;
        private MyButton btnDownloadFolder;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Size = new Size(500, 205);

            this.MouseDown += new MouseEventHandler(this.form_MouseDown);
            this.MouseMove += new MouseEventHandler(this.form_MouseMove);

            this.Load += new System.EventHandler(SettingForm_Load);

            this.lbTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbImagePath = new System.Windows.Forms.TextBox();
            this.tbDownloadPath = new System.Windows.Forms.TextBox();
            this.btnExit = new MyButton(20, 20);
            this.btnImageFolder = new MyButton(65, 30);
            this.btnDownloadFolder = new MyButton(65, 30);
            this.SuspendLayout();
            // 
            // lbTitle
            // 
            this.lbTitle.AutoSize = false;
            this.lbTitle.Font = new Font("Arial", 16F, FontStyle.Bold);
            this.lbTitle.Size = new System.Drawing.Size(80, 30);
            this.lbTitle.Location = new System.Drawing.Point(18, 10);
            this.lbTitle.Name = "lbTitle";
            this.lbTitle.TabIndex = 0;
            this.lbTitle.Text = "设置";
            this.lbTitle.ForeColor = Color.FromArgb(255, 144, 0);
            this.lbTitle.BackColor = Color.White;
            this.lbTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;

            this.label1.Font = new Font("Arial", 10F, FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(17, 54);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(128, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "下载的族图片保存路径";
            this.label1.ForeColor = Color.FromArgb(51, 51, 5);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new Font("Arial", 10F, FontStyle.Regular);

            this.label2.Location = new System.Drawing.Point(17, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(128, 25);
            this.label2.TabIndex = 2;
            this.label2.Text = "下载的族的保存路径";
            this.label2.ForeColor = Color.FromArgb(51, 51, 5);
            // 
            // tbImagePath
            // 
            this.tbImagePath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbImagePath.BackColor = Color.White;
            this.tbImagePath.Location = new System.Drawing.Point(this.label1.Location.X + 2 + 3, this.label1.Location.Y + this.label1.Size.Height + 5);
            this.tbImagePath.Name = "textBox1";
            this.tbImagePath.Size = new System.Drawing.Size(this.Width - 40 - 65 - 2 - 4, 20);
            this.tbImagePath.AutoSize = false;
            this.tbImagePath.Font = new Font("Arial", 12F, FontStyle.Regular);
            this.tbImagePath.TabIndex = 3;
            this.tbImagePath.ReadOnly = true;
            this.tbImagePath.Text = SystemInfo.Instance.ImagePath;
            this.tbImagePath.SelectionStart = this.tbImagePath.Text.Length;
            // 
            // textBox2
            // 
            this.tbDownloadPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbDownloadPath.BackColor = Color.White;
            this.tbDownloadPath.Location = new System.Drawing.Point(this.label2.Location.X + 2 + 3, this.label2.Location.Y + this.label2.Size.Height + 5);
            this.tbDownloadPath.Name = "textBox2";
            this.tbDownloadPath.Size = new System.Drawing.Size(this.Width - 40 - 65 - 2 - 4, 20);
            this.tbDownloadPath.AutoSize = false;
            this.tbDownloadPath.Font = new Font("Arial", 12F, FontStyle.Regular);
            this.tbDownloadPath.TabIndex = 4;
            this.tbDownloadPath.ReadOnly = true;
            this.tbDownloadPath.Text = SystemInfo.Instance.DownloadPath;
            this.tbDownloadPath.SelectionStart = this.tbDownloadPath.Text.Length;
            
            this.btnExit.Location = new System.Drawing.Point(this.Width - 20 - 20, 10);
            this.btnExit.Name = "X";
            this.btnExit.Size = new System.Drawing.Size(20, 20);
            this.btnExit.TabIndex = 5;
            this.btnExit.TabStop = false;
            this.btnExit.MyFont = new Font("Arial", 8F, FontStyle.Regular);
            this.btnExit.IsTextShow = false;
            this.btnExit.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "popexit.jpg";
            
            this.btnExit.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnExit.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnExit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnExit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);

            this.btnImageFolder.Location = new System.Drawing.Point(tbImagePath.Location.X + tbImagePath.Size.Width + 2 + 4, tbImagePath.Location.Y - 5);
            this.btnImageFolder.Name = "Image";
            this.btnImageFolder.Size = new System.Drawing.Size(65, 30);
            this.btnImageFolder.TabIndex = 6;
            this.btnImageFolder.TabStop = false;
            this.btnImageFolder.MyFont = new Font("Arial", 10F, FontStyle.Regular);
            this.btnImageFolder.MyText = "...";
            this.btnImageFolder.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "浏览.png";
            this.btnImageFolder.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnImageFolder.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnImageFolder.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnImageFolder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);

            this.btnDownloadFolder.Location = new System.Drawing.Point(tbDownloadPath.Location.X + tbDownloadPath.Size.Width + 2 + 4, tbDownloadPath.Location.Y - 5);
            this.btnDownloadFolder.Name = "Download";
            this.btnDownloadFolder.Size = new System.Drawing.Size(65, 30);
            this.btnDownloadFolder.TabIndex = 7;
            this.btnDownloadFolder.TabStop = false;
            this.btnDownloadFolder.MyFont = new Font("Arial", 10F, FontStyle.Regular);
            this.btnDownloadFolder.MyText = "...";
            this.btnDownloadFolder.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "浏览.png";
            this.btnDownloadFolder.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnDownloadFolder.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnDownloadFolder.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnDownloadFolder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            // 
            // SettingForm
            // 
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnImageFolder);
            this.Controls.Add(this.btnDownloadFolder);
            this.Controls.Add(this.tbImagePath);
            this.Controls.Add(this.tbDownloadPath);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbTitle);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Setting";
            this.Text = "Setting";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion




    }
}
