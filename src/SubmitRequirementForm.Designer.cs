using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Bramenia
{
    partial class SubmitRequirementForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.TextBox tbContact;
        private System.Windows.Forms.TextBox tbContactTime;
        private System.Windows.Forms.DateTimePicker dtp;
        private System.Windows.Forms.TextBox tbDescribe;
        private MyButton btnSubmit;
        private MyButton btnExit;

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

            this.Size = new Size(340, 370);

            this.MouseDown += new MouseEventHandler(this.form_MouseDown);
            this.MouseMove += new MouseEventHandler(this.form_MouseMove);

            this.Load += new System.EventHandler(SubmitRequirementForm_Load);

            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.tbContact = new System.Windows.Forms.TextBox();
            this.tbContactTime = new System.Windows.Forms.TextBox();
            this.dtp = new System.Windows.Forms.DateTimePicker();
            this.tbDescribe = new System.Windows.Forms.TextBox();
            this.btnSubmit = new MyButton(135, 40);
            this.btnExit = new MyButton(20, 20);
            ((System.ComponentModel.ISupportInitialize)(this.btnSubmit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = false;

            this.label1.Location = new System.Drawing.Point(18, 10);
            this.label1.Name = "提交需求";
            this.label1.Size = new System.Drawing.Size(120, 30);
            this.label1.TabIndex = 0;

            this.label1.Text = "提交需求";
            this.label1.Font = new Font("Arial", 16F, FontStyle.Bold);
            this.label1.ForeColor = Color.FromArgb(255, 144, 0);
            this.label1.BackColor = Color.White;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

            Point pointBigPlace = new Point(18, 60);
            if ((smShowMode & SubmitRequirementForm.ShowMode.UserName) == ShowMode.UserName)
            {
                // label2
                // 
                this.label2.AutoSize = true;
                this.label2.Location = pointBigPlace;
                this.label2.Name = "您的姓名";
                this.label2.Size = new System.Drawing.Size(53, 30);
                this.label2.TabIndex = 1;
                this.label2.Text = "您的姓名";
                this.label2.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.label2.Font = new Font("Arial", 10F, FontStyle.Regular);
                this.label2.ForeColor = Color.FromArgb(51, 51, 51);
                this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                pointBigPlace = new Point((pointBigPlace.X + this.label2.Width + 20), pointBigPlace.Y);
                // 
                // tbName
                // 
                this.tbName.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.tbName.Location = new System.Drawing.Point(pointBigPlace.X + 2, pointBigPlace.Y + 5);
                this.tbName.Name = "姓名";
                this.tbName.Size = new System.Drawing.Size(this.Width - 40 - 20 - label2.Size.Width - 4, 20);
                this.tbName.Font = new Font("Arial", 12F, FontStyle.Regular);
                this.tbName.AutoSize = false;
                this.tbName.TabIndex = 5;
                this.tbName.SelectionStart = tbName.Text.Length;

                pointBigPlace = new Point(pointBigPlace.X - (this.label2.Width + 20), pointBigPlace.Y + tbName.Size.Height + 10 + 10);
            }
            else
            {
                this.label2.Visible = false;
                this.tbName.Visible = false;
            }
            if ((smShowMode & SubmitRequirementForm.ShowMode.Contact) == ShowMode.Contact)
            {
                // 
                // label3
                // 
                this.label3.AutoSize = true;
                this.label3.Location = pointBigPlace;
                this.label3.Name = "联系方式";
                this.label3.Size = new System.Drawing.Size(53, 30);
                this.label3.TabIndex = 2;
                this.label3.Text = "联系方式";
                this.label3.Font = new Font("Arial", 10F, FontStyle.Regular);
                this.label3.ForeColor = Color.FromArgb(51, 51, 51);
                this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                pointBigPlace = new Point((pointBigPlace.X + this.label3.Width + 20), pointBigPlace.Y);
                // 
                // tbContact
                // 
                this.tbContact.BorderStyle = System.Windows.Forms.BorderStyle.None;
                this.tbContact.Location = new System.Drawing.Point(pointBigPlace.X + 2, pointBigPlace.Y + 5);
                this.tbContact.Name = "联系方式";
                this.tbContact.Size = new System.Drawing.Size(this.Width - 40 - 20 - label3.Size.Width - 4, 20);
                this.tbContact.Font = new Font("Arial", 12F, FontStyle.Regular);
                this.tbContact.AutoSize = false;
                this.tbContact.TabIndex = 6;

                pointBigPlace = new Point(pointBigPlace.X - (this.label3.Width + 20), pointBigPlace.Y + tbContact.Size.Height + 10 + 10);
            }
            else
            {
                this.label3.Visible = false;
                this.tbContact.Visible = false;
            }
            if ((smShowMode & SubmitRequirementForm.ShowMode.ContactTime) == ShowMode.ContactTime)
            {
                // 
                // label4
                // 
                this.label4.AutoSize = true;
                this.label4.Location = pointBigPlace;
                this.label4.Name = "联系时间";
                this.label4.Size = new System.Drawing.Size(53, 30);
                this.label4.TabIndex = 3;
                this.label4.Text = "联系时间";
                this.label4.Font = new Font("Arial", 10F, FontStyle.Regular);
                this.label4.ForeColor = Color.FromArgb(51, 51, 51);
                this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                pointBigPlace = new Point((pointBigPlace.X + this.label4.Width + 20), pointBigPlace.Y);
                // 
                // tbContactTime
                // 
                this.tbContactTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                this.tbContactTime.Location = pointBigPlace;
                this.tbContactTime.Name = "联系时间";
                this.tbContactTime.Size = new System.Drawing.Size(this.Width - 40 - 20 - label4.Size.Width, 30);
                this.tbContactTime.Font = new Font("Arial", 12F, FontStyle.Regular);
                this.tbContactTime.AutoSize = false;
                this.tbContactTime.TabIndex = 7;
                // 
                // dtp
                // 
                this.dtp.Location = pointBigPlace;
                this.dtp.Font = new Font("Arial", 10F, FontStyle.Regular);
                this.dtp.Size = new System.Drawing.Size(this.Width - 40 - 20 - label4.Size.Width, 30);
                this.dtp.Format = DateTimePickerFormat.Custom; //“Custom”枚举类型，自定义格式  
                this.dtp.CustomFormat = "yyyy-MM-dd";
                this.dtp.Value = System.DateTime.Now;
                this.dtp.AutoSize = false;

                pointBigPlace = new Point(pointBigPlace.X - (this.label4.Width + 20), pointBigPlace.Y + tbContactTime.Size.Height + 10);


            }
            else
            {
                this.label4.Visible = false;
                this.tbContactTime.Visible = false;
                this.dtp.Visible = false;
            }
            if ((smShowMode & SubmitRequirementForm.ShowMode.Describe) == ShowMode.Describe)
            {
                // 
                // label5
                // 
                this.label5.AutoSize = true;
                this.label5.Location = pointBigPlace;
                this.label5.Name = "具体需求";
                this.label5.Size = new System.Drawing.Size(53, 30);
                this.label5.TabIndex = 4;
                this.label5.Text = "具体需求";
                this.label5.Font = new Font("Arial", 10F, FontStyle.Regular);
                this.label5.ForeColor = Color.FromArgb(51, 51, 51);
                this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                pointBigPlace = new Point((pointBigPlace.X + this.label5.Width + 20), pointBigPlace.Y);
                // 
                // tbDescribe
                // 
                this.tbDescribe.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                this.tbDescribe.Location = pointBigPlace;
                this.tbDescribe.Multiline = true;
                this.tbDescribe.Name = "具体需求";
                this.tbDescribe.Size = new System.Drawing.Size(this.Width - 40 - 20 - label5.Size.Width, 150);
                this.tbDescribe.Font = new Font("Arial", 12F, FontStyle.Regular);
                this.tbDescribe.AutoSize = false;
                this.tbDescribe.TabIndex = 8;

                pointBigPlace = new Point(pointBigPlace.X - (this.label5.Width + 20), pointBigPlace.Y + tbDescribe.Size.Height + 10);
            }
            else
            {
                this.label5.Visible = false;
                this.tbDescribe.Visible = false;
            }
            
            this.btnSubmit.Size = new Size(135, 40);
            this.btnSubmit.Location = new System.Drawing.Point((this.Width - btnSubmit.Width) / 2, pointBigPlace.Y);
            this.btnSubmit.Name = "提交";
            this.btnSubmit.MyText = "提        交";
            this.btnSubmit.IsTextShow = false;
            this.btnSubmit.TabIndex = 9;
            this.btnSubmit.MyFont = new Font("Arial", 10F, FontStyle.Regular);
            this.btnSubmit.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "弹框提交.png";
            this.btnSubmit.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnSubmit.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnSubmit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnSubmit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            
            //重置弹框尺寸
            this.Size = new Size(this.Width, btnSubmit.Location.Y + btnSubmit.Size.Height + 20);

            this.btnExit.Location = new System.Drawing.Point(this.Width - 40, 10);
            this.btnExit.Name = "X";
            this.btnExit.Size = new System.Drawing.Size(20, 20);
            this.btnExit.TabIndex = 10;
            this.btnExit.TabStop = false;
            this.btnExit.MyFont = new Font("Arial", 8F, FontStyle.Regular);
            this.btnExit.IsTextShow = false;
            this.btnExit.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "popexit.jpg";
            
            this.btnExit.MouseEnter += new System.EventHandler(this.button_MouseEnter);
            this.btnExit.MouseLeave += new System.EventHandler(this.button_MouseLeave);
            this.btnExit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_MouseUp);
            this.btnExit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_MouseDown);
            // 
            // SubmitRequirementForm
            // 
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnSubmit);
            this.Controls.Add(this.tbDescribe);
            this.Controls.Add(this.dtp);
            this.Controls.Add(this.tbContact);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SubmitRequirementForm";
            this.Text = "SubmitRequirementForm";
            ((System.ComponentModel.ISupportInitialize)(this.btnSubmit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// 按键响应， 按键Text 判断是否只输入的是数字
        /// 并且数字允许输入Backspace键
        /// </summary>
        private void TbContact_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!((char.IsNumber(e.KeyChar)) || (e.KeyChar == '-') || (e.KeyChar == '\b')))
            {//禁止内容的书写必须为数字
                e.Handled = true;
            }
        }

    }
}
