/*
 * A borderless login dialog that is laid out and framed in code and centred on MainForm when it
 * loads. The two MyButtons change mode with the mouse: hover highlights, press selects, and
 * release acts only inside the button. Login passes the text boxes to UserCtrl.Login and judges
 * success by the token it leaves. Dragging the form's own surface moves it by keeping the grabbed
 * point under the cursor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Bramenia
{
    /// <summary>
    /// 登录弹框
    /// </summary>
    public class LoginForm : Form
    {
        // 窗口移动偏移量
        private Point ptForm;

        private Label lbTitle;
        private Label label1;
        private Label label2;
        private TextBox tbUserName;
        private TextBox tbPassword;
        private LinkLabel llRegister;
        private LinkLabel llResetPassword;
        private MyButton btnLogin;
        private MyButton btnExit;

        public LoginForm()
        {
            InitializeComponent();
        }

        #region 私有控件方法

        /// <summary>
        /// Centres the dialog on the main window. For example, MainForm at (100,100) sized 1000×600
        /// and this 400×250 dialog give a location of (400,275).
        /// </summary>
        private void LoginForm_Load(object sender, EventArgs e)
        {
            //设置弹框位置，并设置背景色
            Location = new Point(MainForm.Instance.Location.X + (MainForm.Instance.Size.Width - Size.Width) / 2,
                MainForm.Instance.Location.Y + (MainForm.Instance.Size.Height - Size.Height) / 2);

            BackColor = MainForm.Instance.BackColor;
        }

        /// <summary>
        /// A button that is in Selected mode while pressed keeps it, so hovering never overrides a
        /// press.
        /// </summary>
        private void button_MouseEnter(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            b.Cursor = Cursors.Hand;//鼠标样式

            if (b.MyMode != MyButton.Mode.Selected)
            {
                b.MyMode = MyButton.Mode.HighLight;
            }
        }

        /// <summary>
        /// Leaving during a press keeps Selected; only release resets the mode, and only when the
        /// release is inside the button.
        /// </summary>
        private void button_MouseLeave(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            b.Cursor = Cursors.Arrow;

            if (b.MyMode != MyButton.Mode.Selected)
            {
                b.MyMode = MyButton.Mode.Normal;
            }
        }

        /// <summary>
        /// Acts only if the cursor is still inside the button on release. The dialog closes once a
        /// token came back; otherwise it says so and stays open.
        /// </summary>
        private void button_MouseUp(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            //从屏幕到控件
            Point p = b.PointToClient(Control.MousePosition);

            //判断是否在控件范围内
            if (p.X >= 0 && p.Y >= 0 && p.X <= b.Size.Width && p.Y <= b.Size.Height)
            {
                b.MyMode = MyButton.Mode.Normal;
                // b.Name picks the action; InitializeComponent names the buttons "登录" and "X".
                switch (b.Name)
                {
                    case "登录":
                        if (tbUserName.Text.Length == 0 || tbPassword.Text.Length == 0)
                        {
                            MessageBox.Show("请输入用户名和密码！", "提示");
                            break;
                        }
                        UserCtrl.Instance.Login(tbUserName.Text, tbPassword.Text);
                        // Success is judged only by UserCtrl leaving a non-empty Token. The name
                        // is then stored in SystemInfo, which InitializeComponent reads to prefill
                        // the user-name box next time.
                        if (UserCtrl.Instance.Token.Length > 0)
                        {
                            SystemInfo.Instance.UserName = tbUserName.Text;
                            Close();
                        }
                        else
                        {
                            MessageBox.Show("登录失败，用户名或密码有误！", "提示");
                        }
                        break;
                    case "X":
                        Close();
                        break;
                }
            }
        }

        private void button_MouseDown(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            b.MyMode = MyButton.Mode.Selected;
        }

        private void llRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UserCtrl.Instance.Register();
        }

        private void llResetPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            UserCtrl.Instance.ResetPassword();
        }

        /// <summary>
        /// Records where the cursor grabbed the form, in form coordinates.
        /// </summary>
        private void form_MouseDown(object sender, MouseEventArgs e)
        {
            ptForm.X = e.X;
            ptForm.Y = e.Y;
        }

        /// <summary>
        /// For example, a grab at (30,12) and the cursor at screen point (500,300) move the form to
        /// (470,288).
        /// </summary>
        private void form_MouseMove(object sender, MouseEventArgs e)
        {
            //判断是否拖动
            if (e.Button == MouseButtons.Left)
            {
                Point p = Control.MousePosition;//获取鼠标坐标
                p.Offset(-ptForm.X, -ptForm.Y);
                Location = p;
            }
        }

        /// <summary>
        /// Draws a 2px outer frame, then frames for the two text boxes, which have no border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Pen pp = new Pen(Color.FromArgb(68, 144, 177), 2);
            Point[] p = new System.Drawing.Point[5] { new Point(0, 0), new Point(0, this.Height), new Point(this.Width, this.Height),
                                              new Point(this.Width, 0), new Point(0, 0) };
            pevent.Graphics.DrawLines(pp, p);

            pp = new Pen(Color.FromArgb(228, 228, 228), 1);
            foreach (TextBox tb in new TextBox[] { tbUserName, tbPassword })
            {
                pevent.Graphics.DrawRectangle(pp, new Rectangle(tb.Location.X - 2, tb.Location.Y - 5, tb.Size.Width + 4, tb.Size.Height + 10));
            }
        }
        #endregion

        /// <summary>
        /// The size is set first because later widths and positions depend on Width (400). This
        /// makes the text boxes 290 wide, puts the login button at x=132 and puts the close button
        /// at x=360. The button names set here are the keys that button_MouseUp switches on.
        /// </summary>
        private void InitializeComponent()
        {
            this.Size = new Size(400, 250);
            this.MouseDown += new MouseEventHandler(this.form_MouseDown);
            this.MouseMove += new MouseEventHandler(this.form_MouseMove);
            this.Load += new System.EventHandler(LoginForm_Load);

            this.lbTitle = new Label();
            this.lbTitle.Font = new Font("Arial", 16F, FontStyle.Bold);
            this.lbTitle.Size = new Size(80, 30);
            this.lbTitle.Location = new Point(18, 10);
            this.lbTitle.Text = "登录";
            this.lbTitle.ForeColor = Color.FromArgb(255, 144, 0);
            this.lbTitle.TextAlign = ContentAlignment.MiddleLeft;

            this.label1 = new Label();
            this.label1.Font = new Font("Arial", 10F, FontStyle.Regular);
            this.label1.Location = new Point(18, 60);
            this.label1.Size = new Size(60, 30);
            this.label1.Text = "用户名";
            this.label1.ForeColor = Color.FromArgb(51, 51, 51);
            this.label1.TextAlign = ContentAlignment.MiddleLeft;

            this.tbUserName = new TextBox();
            this.tbUserName.BorderStyle = BorderStyle.None;
            this.tbUserName.AutoSize = false;
            this.tbUserName.Font = new Font("Arial", 12F, FontStyle.Regular);
            this.tbUserName.Location = new Point(90, 65);
            this.tbUserName.Size = new Size(this.Width - 90 - 20, 20);
            this.tbUserName.Text = SystemInfo.Instance.UserName;
            this.tbUserName.TabIndex = 1;

            this.label2 = new Label();
            this.label2.Font = new Font("Arial", 10F, FontStyle.Regular);
            this.label2.Location = new Point(18, 100);
            this.label2.Size = new Size(60, 30);
            this.label2.Text = "密码";
            this.label2.ForeColor = Color.FromArgb(51, 51, 51);
            this.label2.TextAlign = ContentAlignment.MiddleLeft;

            this.tbPassword = new TextBox();
            this.tbPassword.BorderStyle = BorderStyle.None;
            this.tbPassword.AutoSize = false;
            this.tbPassword.Font = new Font("Arial", 12F, FontStyle.Regular);
            this.tbPassword.Location = new Point(90, 105);
            this.tbPassword.Size = new Size(this.Width - 90 - 20, 20);
            this.tbPassword.PasswordChar = '*';
            this.tbPassword.TabIndex = 2;

            this.llRegister = new LinkLabel();
            this.llRegister.Location = new Point(90, 140);
            this.llRegister.Size = new Size(60, 20);
            this.llRegister.Text = "注册";
            this.llRegister.LinkClicked += new LinkLabelLinkClickedEventHandler(llRegister_LinkClicked);

            this.llResetPassword = new LinkLabel();
            this.llResetPassword.Location = new Point(this.Width - 20 - 80, 140);
            this.llResetPassword.Size = new Size(80, 20);
            this.llResetPassword.Text = "忘记密码";
            this.llResetPassword.LinkClicked += new LinkLabelLinkClickedEventHandler(llResetPassword_LinkClicked);

            this.btnLogin = new MyButton(135, 40);
            this.btnLogin.Size = new Size(135, 40);
            this.btnLogin.Location = new Point((this.Width - 135) / 2, 180);
            this.btnLogin.Name = "登录";
            this.btnLogin.MyText = "登        录";
            this.btnLogin.MyFont = new Font("Arial", 10F, FontStyle.Regular);
            this.btnLogin.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "弹框提交.png";

            this.btnExit = new MyButton(20, 20);
            this.btnExit.Size = new Size(20, 20);
            this.btnExit.Location = new Point(this.Width - 40, 10);
            this.btnExit.Name = "X";
            this.btnExit.IsTextShow = false;
            this.btnExit.MyBackPicPath = SystemInfo.Instance.ImageResourcePath + "popexit.jpg";

            foreach (MyButton b in new MyButton[] { btnLogin, btnExit })
            {
                b.MouseEnter += new System.EventHandler(this.button_MouseEnter);
                b.MouseLeave += new System.EventHandler(this.button_MouseLeave);
                b.MouseUp += new MouseEventHandler(this.button_MouseUp);
                b.MouseDown += new MouseEventHandler(this.button_MouseDown);
            }

            this.Controls.AddRange(new Control[] { btnExit, btnLogin, llResetPassword, llRegister, tbPassword, label2, tbUserName, label1, lbTitle });
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "LoginForm";
            this.Text = "登录";
        }
    }
}
