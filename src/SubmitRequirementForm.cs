/*
 * A borderless dialog that collects a name, contact number, date and description and passes them
 * to one of two controllers. The ShowMode flags given to the constructor decide which rows
 * InitializeComponent lays out; shown rows are stacked downward and the form is shrunk to end 20
 * pixels below the submit button. Releasing the submit button checks the contact text against a
 * phone pattern, and SubmitStyle picks whether FamilyDetailCtrl or FamilyEvaluationCtrl receives
 * the data. Centring, dragging and the button looks use the same handler scheme as the settings
 * dialog.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Bramenia
{
    /// <summary>
    /// 提交客户化需求类
    /// </summary>
    public partial class SubmitRequirementForm : Form
    {
        /// <summary>
        /// Bit flags, one per input row, combined with | and tested with &amp;. FVE and
        /// QueryFamilyDetailCustomizeSameFamily both equal 15, so each shows all four rows. A value
        /// of 0 shows no rows, which puts the submit button at y = 60 and makes the form 120 pixels
        /// high.
        /// </summary>
        public enum ShowMode
        {
            UserName = 1,
            Contact = 2,
            ContactTime = 4,
            Describe = 8,
            FVE = UserName | Contact | ContactTime | Describe,
            QueryFamilyDetailCustomizeSameFamily = UserName | Contact | ContactTime | Describe,
        }

        /// <summary>
        /// Chooses the controller in button_MouseUp; a value other than these two sends nothing and
        /// leaves the form open.
        /// </summary>
        public enum SubmitStyle
        {
            CustomizedSameFamily = 0,
            ArtificialEvaluation = 1,
        }
        /// <summary>
        /// 窗口移动的偏移量
        /// </summary>
        private Point ptForm;

        /// <summary>
        /// 父窗口
        /// </summary>
        private Form fatherForm;

        /// <summary>
        /// 显示方式
        /// 其值为有哪些栏目显示
        /// </summary>
        private ShowMode smShowMode;

        /// <summary>
        /// 提交形式
        /// </summary>
        private SubmitStyle ssSubmitStyle;

        public SubmitRequirementForm(Form father, ShowMode sm, SubmitStyle ss)
        {
            
            // These must be set before InitializeComponent runs, because the layout code reads
            // smShowMode to place or hide each row.
            fatherForm = father;
            smShowMode = sm;
            ssSubmitStyle = ss;

            InitializeComponent();
            
        }

        #region 私有控件方法

        /// <summary>
        /// Uses the height InitializeComponent computed, so the centring follows how many rows are
        /// shown.
        /// </summary>
        private void SubmitRequirementForm_Load(object sender, EventArgs e)
        {
            //设置弹框位置，并设置背景色
            Location = new Point(MainForm.Instance.Location.X + (MainForm.Instance.Size.Width - Size.Width) / 2, 
                MainForm.Instance.Location.Y + (MainForm.Instance.Size.Height - Size.Height) / 2);

            BackColor = MainForm.Instance.BackColor;
        }
        /// <summary>
        /// Same hover rule as the release handler expects: a Selected button keeps its pressed
        /// look.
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
        /// A release outside the button's bounds changes nothing, leaving the Selected look set by
        /// MouseDown.
        /// </summary>
        private void button_MouseUp(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;
            
            //从屏幕到控件
            Point p = b.PointToClient(Control.MousePosition);

            //判断是否在控件范围内
            if (p.X >= 0 && p.Y >= 0 && p.X <= b.Size.Width && p.Y <= b.Size.Height)
            {
                //按键功能判断
                switch (b.Name)
                {
                    // The call runs directly on the UI thread inside try, so any exception from
                    // the pattern or a controller resets the button and is shown with its message.
                    case "提交":
                        b.MyMode = MyButton.Mode.HighLight;
                        try
                        {
                            //电话号码正则表达式
                            // Optional prefix: a bracketed 3–4 digit code, a 3–4 digit code with a
                            // dash, or one whitespace, followed by 7–14 digits. Match finds the
                            // first fit anywhere in the text.
                            Regex regex = new Regex(@"(\(\d{3,4}\)|\d{3,4}-|\s)?\d{7,14}");

                            // Only the matched part is sent: "tel 1234567" yields " 1234567" with
                            // its leading space, "(010)12345678" is kept whole, and a 20-digit
                            // entry is cut to its first 14 digits. No match gives an empty string.
                            string strPhone = regex.Match(tbContact.Text).ToString();
                            if (strPhone.Length > 0)
                            {
                                // The button is disabled while the request is sent. The form
                                // closes only when the call returns true.
                                btnSubmit.MyMode = MyButton.Mode.Disable;

                                //提交给定制族
                                if (ssSubmitStyle == SubmitStyle.CustomizedSameFamily)
                                {

                                    // The date sent is the picker's text in its yyyy-MM-dd custom
                                    // format; the name and description are read from their boxes
                                    // even when ShowMode hid those rows.
                                    if (FamilyDetailCtrl.Instance.Customized(tbName.Text, strPhone, dtp.Text, tbDescribe.Text))//电话号码有效（{7，14}位纯数字或者带区号）
                                    {
                                        Close();
                                    }
                                }

                                //任务评估
                                if (ssSubmitStyle == SubmitStyle.ArtificialEvaluation)
                                {

                                    if (FamilyEvaluationCtrl.Instance.ArtificialEvaluation(tbName.Text, strPhone, dtp.Text, tbDescribe.Text))//电话号码有效（{7，14}位纯数字或者带区号）
                                    {
                                        Close();
                                    }
                                }
                                // A failed submission leaves the form open, and the button can be
                                // pressed again.
                                btnSubmit.MyMode = MyButton.Mode.Normal;
                            }
                            else
                            {
                                // Reached when the contact text has no run of 7 or more digits;
                                // the button keeps the HighLight look set above.
                                MessageBox.Show("电话号码有误！","提示");
                            }
                        }
                        catch(Exception ex)
                        {
                            btnSubmit.MyMode = MyButton.Mode.Normal;
                            MessageBox.Show("提交失败(" + ex.Message + ")", "提示");
                        }
                        break;
                    case "X":
                        b.MyMode = MyButton.Mode.Normal;
                        Close();
                        break;
                    default:
                        b.MyMode = MyButton.Mode.Normal;
                        break;
                }
            }
        }

        private void button_MouseDown(object sender, EventArgs e)
        {
            MyButton b = (MyButton)sender;

            b.MyMode = MyButton.Mode.Selected;
        }

        /// <summary>
        /// Stores the press point in client coordinates for form_MouseMove.
        /// </summary>
        private void form_MouseDown(object sender, MouseEventArgs e)
        {
            ptForm.X = e.X;
            ptForm.Y = e.Y;
        }

        private void form_MouseMove(object sender, MouseEventArgs e)
        {
            //判断是否拖动
            if (e.Button == MouseButtons.Left)
            {
                // Subtracting the stored offset keeps the pressed point under the cursor while the
                // left button is held.
                Point p = Control.MousePosition;//获取鼠标坐标
                p.Offset(-ptForm.X, -ptForm.Y);
                Location = p;
            }
        }

        /// <summary>
        /// The name and contact boxes have no border, so black frames are drawn for them only when
        /// their rows are shown; the description box draws its own single border.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Pen pp = new Pen(Color.FromArgb(68, 144, 177), 2);
            Point[] p = new System.Drawing.Point[5] { new Point(0, 0), new Point(0, this.Height), new Point(this.Width, this.Height),
                                              new Point(this.Width, 0), new Point(0, 0) };
            pevent.Graphics.DrawLines(pp, p);
            pp.Dispose();

            pp = new Pen(Color.FromArgb(0, 0, 0), 1);

            //姓名
            if ((smShowMode & SubmitRequirementForm.ShowMode.UserName) == SubmitRequirementForm.ShowMode.UserName)
            {
                // The box grown by 2 pixels horizontally and 5 vertically: a 20-pixel-high box
                // gets a 30-pixel frame.
                Rectangle rectangle = new Rectangle(tbName.Location.X - 2, tbName.Location.Y - 5, tbName.Size.Width + 4, tbName.Size.Height + 10);
                pevent.Graphics.DrawRectangle(pp, rectangle);
            }
            //电话号码
            if ((smShowMode & SubmitRequirementForm.ShowMode.Contact) == SubmitRequirementForm.ShowMode.Contact)
            {
                Rectangle rectangle = new Rectangle(tbContact.Location.X - 2, tbContact.Location.Y - 5, tbContact.Size.Width + 4, tbContact.Size.Height + 10);
                pevent.Graphics.DrawRectangle(pp, rectangle);
            }
            pp.Dispose();
        }
        #endregion
    }
}
