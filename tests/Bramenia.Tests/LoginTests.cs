/*
 * Checks the login dialog and the signed-in state it leaves in the main window. The tests cover a
 * wrong password, an empty password, a good login and a logout. Tests in the "App" collection run
 * one after another and share the injected App, so each one first logs out and browses, giving it
 * a known starting state.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Bramenia.Tests
{
    [Collection("App")]
    public class LoginTests
    {
        readonly App app;
        public LoginTests(App app) { this.app = app; }

        [Fact]
        public void WrongPasswordKeepsTheDialogRightOneLogsInAndOut()
        {
            app.LogOut();
            app.Browse();
            app.ClickLater(app.Main<Label>("lbLogInOrOut"));
            LoginForm form = app.Window<LoginForm>();
            app.Ui(() => ((TextBox)App.Field(form, "tbUserName")).Text = "demo");
            app.Ui(() => ((TextBox)App.Field(form, "tbPassword")).Text = "wrong");
            app.ClickLater((Control)App.Field(form, "btnLogin"));
            Assert.Equal("登录失败，用户名或密码有误！", app.Answer());
            // A failed login leaves the dialog open, so the same form can be retried with the
            // right password.
            Assert.True(app.Ui(() => form.Visible));

            app.Ui(() => ((TextBox)App.Field(form, "tbPassword")).Text = "demo123");
            app.Click((Control)App.Field(form, "btnLogin"));
            // The label switching to 退出 marks the end of login, because Click returns before the
            // main window has refreshed.
            App.WaitFor(() => app.Ui(() => app.Main<Label>("lbLogInOrOut").Text) == "退出");
            Assert.Equal("demo", app.Ui(() => app.Main<Label>("lbUserName").Text));
            Assert.Equal("demo", SystemInfo.Instance.UserName);
            TreeView tree = (TreeView)App.Field(app.Main<FamilyBrowsingUI>("uiFamilyBrowsing"), "tvFamilyClassify");
            // Once logged in, the category tree shows three roots, with 我的族库 last.
            Assert.Equal(new[] { "公共族库", "企业族库", "我的族库" }, app.Ui(() => tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray()));

            app.Click(app.Main<Label>("lbLogInOrOut"));
            Assert.Equal("注册", app.Ui(() => app.Main<Label>("lbUserName").Text));
            Assert.Equal("登录", app.Ui(() => app.Main<Label>("lbLogInOrOut").Text));
            // After logout the tree drops back to two roots, so the third root depends on the
            // login.
            Assert.Equal(2, app.Ui(() => tree.Nodes.Count));
        }

        [Fact]
        public void EmptyPasswordAsksForNameAndPasswordAndKeepsTheDialogOpen()
        {
            app.LogOut();
            app.Browse();
            app.ClickLater(app.Main<Label>("lbLogInOrOut"));
            LoginForm form = app.Window<LoginForm>();
            app.Ui(() => ((TextBox)App.Field(form, "tbUserName")).Text = "demo");
            app.ClickLater((Control)App.Field(form, "btnLogin"));
            Assert.Equal("请输入用户名和密码！", app.Answer());
            Assert.True(app.Ui(() => form.Visible));
            app.Click((Control)App.Field(form, "btnExit"));
            // Closing is waited for, since hiding the form may finish after Click returns.
            App.WaitFor(() => !app.Ui(() => form.Visible));
        }
    }
}
