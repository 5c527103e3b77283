/*
 * Drives the family valuation screen through the running application and checks what it shows and
 * what it stores. Evaluate opens the screen. Upload fills in the open-file dialog. Score starts a
 * machine evaluation and reads the result label. Tests write small .rfa text files into App.Dir
 * and read the last JSON line of uploads.txt or requests.txt under app.Store, checking that the
 * server received the right payload. All control access goes through app.Ui, and fields are
 * reached by name through App.Field.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Bramenia.Tests
{
    /// <summary>Valuing a family file: upload, machine score, request for a manual one.</summary>
    [Collection("App")]
    public class EvaluationTests
    {
        readonly App app;
        public EvaluationTests(App app) { this.app = app; }

        /// <summary>
        /// Looked up again on each access through app.Main, so every read gets the control
        /// currently hosted in the main window.
        /// </summary>
        FamilyValueEvaluationUI View { get { return app.Main<FamilyValueEvaluationUI>("uiFamilyValueEvaluation"); } }

        void Evaluate()
        {
            app.Press(1);
            // Callers reach into View's fields right after this, so the wait makes sure the screen
            // is shown first.
            App.WaitFor(() => app.Ui(() => View.Visible));
        }

        /// <summary>族上传, with the file chosen in the open-file dialog.</summary>
        void Upload(string path)
        {
            // ClickLater is used because the click opens a dialog, which the next line then looks
            // for.
            app.ClickLater(app.Ui(() => (Control)App.Field(View, "btnUploadFamily")));
            // The dialog is recognised as the form that has a button labelled "Open" anywhere
            // among its nested controls.
            Form dialog = app.Dialog(f => Buttons(f).Any(b => b.Text == "Open"));
            // The path is typed into the first editable (DropDown style) combo box in the dialog,
            // and no other dialog control is changed.
            app.Ui(() => Controls(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path);
            app.Ui(() => Buttons(dialog).First(b => b.Text == "Open").PerformClick());
        }

        static System.Collections.Generic.IEnumerable<Control> Controls(Control c)
        {
            // Walks the tree depth first and yields each child before its own descendants; the
            // control passed in is not itself yielded.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x)));
        }
        static System.Collections.Generic.IEnumerable<Button> Buttons(Control c) { return Controls(c).OfType<Button>(); }

        string Score()
        {
            app.Click(app.Ui(() => (Control)App.Field(View, "btnStartEvaluation")));
            // The label is read straight after the click, so the expected text must be in place by
            // the time Click returns.
            return app.Ui(() => ((MyLabel)App.Field(View, "lbFamilyValue")).MyText);
        }

        [Fact]
        public void TwoUploadsEachShowTheirOwnNameAndPreviewAndAreScoredByTheRule()
        {
            string door = Path.Combine(App.Dir, "测试门.rfa"), cabinet = Path.Combine(App.Dir, "cabinet.rfa");
            // The door file sets 宽度 twice, to 900 and then 1000, so the upload is expected to keep
            // both values in file order.
            File.WriteAllText(door, "宽度=900\n高度=2100\n材质=木\n[M0921]\n[M1021]\n宽度=1000\n");
            File.WriteAllText(cabinet, "Depth=600\n");
            string preview = SystemInfo.Instance.ImagePath + "tmp.jpeg";
            app.LogIn();
            Evaluate();

            Upload(door);
            // Waiting on the name alone is not enough here, because the preview and score below
            // also need the controller to report the upload done.
            App.WaitFor(() => app.Ui(() => View.FileName) == "测试门" && FamilyEvaluationCtrl.Instance.IsFileUploaded);
            // The preview bytes are kept so that the second upload can be shown to overwrite the
            // same tmp.jpeg.
            byte[] first = File.ReadAllBytes(preview);
            Assert.Equal(MyButton.Mode.Normal, app.Ui(() => ((MyButton)App.Field(View, "btnStartEvaluation")).MyMode));
            Assert.Equal("85", Score());
            Newtonsoft.Json.Linq.JObject upload = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllLines(Path.Combine(app.Store, "uploads.txt")).Last());
            // From the door file this gives attrFile.宽度 = ["900", "1000"], not just the last
            // value.
            Assert.Equal(new[] { "900", "1000" }, upload["attrFile"]["宽度"].Select(v => (string)v));

            Upload(cabinet);
            App.WaitFor(() => app.Ui(() => View.FileName) == "cabinet");
            Assert.NotEqual(first, File.ReadAllBytes(preview));
            Assert.Equal("65", Score());

            // A family that fails to load leaves no name.
            app.Ui(() => { View.FileName = ""; View.RefreshAll(); });
            // The note label's private strShow field is checked, not the visible text.
            Assert.Equal("", App.Field(App.Field(View, "lbNoteName"), "strShow"));
        }

        [Fact]
        public void UploadLoggedOutAsksToLogIn()
        {
            app.LogOut();
            Evaluate();
            app.ClickLater(app.Ui(() => (Control)App.Field(View, "btnUploadFamily")));
            Assert.Equal("请先登录！", app.Answer());
        }

        [Fact]
        public void ManualRequestArrivesWithItsTwoLinesAndABadNumberIsRefused()
        {
            File.WriteAllText(Path.Combine(App.Dir, "柜.rfa"), "[G1]\n");
            app.LogIn();
            Evaluate();
            Upload(Path.Combine(App.Dir, "柜.rfa"));
            App.WaitFor(() => app.Ui(() => View.FileName) == "柜");

            app.ClickLater(app.Ui(() => (Control)App.Field(View, "btnManualEvaluation")));
            SubmitRequirementForm form = app.Window<SubmitRequirementForm>();
            app.Ui(() => ((TextBox)App.Field(form, "tbContact")).Text = "123");
            app.ClickLater((Control)App.Field(form, "btnSubmit"));
            // The contact "123" is refused with a message, and the same form is then reused for a
            // corrected submission.
            Assert.Equal("电话号码有误！", app.Answer());

            app.Ui(() => ((TextBox)App.Field(form, "tbContact")).Text = "13800138000");
            app.Ui(() => ((TextBox)App.Field(form, "tbDescribe")).Text = "第一行\n第二行");
            app.ClickLater((Control)App.Field(form, "btnSubmit"));
            Assert.Equal("提交成功，我们的服务人员会第一时间联系您", app.Answer());
            Newtonsoft.Json.Linq.JObject request = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllLines(Path.Combine(app.Store, "requests.txt")).Last());
            Assert.Equal("artificial", (string)request["type"]);
            Assert.Equal("第一行\n第二行", (string)request["requirement"]);
            // The request carries the controller's UniqueID from the 柜 upload as bimFileId.
            Assert.Equal(FamilyEvaluationCtrl.Instance.UniqueID, (string)request["bimFileId"]);

            // The session ends on the server, so the next upload is refused; a request then names no earlier file.
            Http.Post(SystemInfo.Instance.RestServerURL + "users/logout.json", "{\"uToken\":\"" + UserCtrl.Instance.Token + "\"}", "USER002", System.Text.Encoding.UTF8);
            File.WriteAllText(Path.Combine(App.Dir, "柜2.rfa"), "[G2]\n");
            Upload(Path.Combine(App.Dir, "柜2.rfa"));
            // The view still takes the new file name even though the server refuses the upload.
            App.WaitFor(() => app.Ui(() => View.FileName) == "柜2");
            // Logging in again locally lets the manual-evaluation button open the form; no file id
            // from the refused upload reaches the request.
            app.Ui(() => UserCtrl.Instance.Login("demo", "demo123"));
            app.ClickLater(app.Ui(() => (Control)App.Field(View, "btnManualEvaluation")));
            form = app.Window<SubmitRequirementForm>();
            app.Ui(() => ((TextBox)App.Field(form, "tbContact")).Text = "13800138000");
            app.ClickLater((Control)App.Field(form, "btnSubmit"));
            Assert.Equal("提交失败(未找到上传的族)", app.Answer());
            // Closes the form so that it is not left open for the next test.
            app.Click((Control)App.Field(form, "btnExit"));
        }
    }
}
