using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Bramenia.Tests
{
    /// <summary>The detail view, the download and the customisation request.</summary>
    [Collection("App")]
    public class DetailTests
    {
        readonly App app;
        public DetailTests(App app) { this.app = app; }

        /// <summary>
        /// Always reads the controller's current detail view.
        /// </summary>
        FamilyBrowsingDetailedUI Detail { get { return FamilyDetailCtrl.Instance.FBDUI; } }

        /// <summary>
        /// Waits for the controller's family at that index to carry the title before clicking,
        /// because the grid may still hold the previous category's units.
        /// </summary>
        void OpenFromGrid(string category, int index, string title)
        {
            app.Browse();
            app.ClickNode(category);
            App.WaitFor(() => app.Ui(() => FamilyBriefCtrl.Instance.Familys[index].Title) == title);
            app.ClickUnit(FamilyBriefCtrl.Instance.BriefUI, index);
            app.WaitDetail(title);
        }

        [Fact]
        public void GridRecommendedAndSameFamiliesOpenTheirOwnDetail()
        {
            // Index 1 is the second unit of the 单扇门 grid, 单扇平开门02.
            OpenFromGrid("单扇门", 1, "单扇平开门02");
            Assert.Equal("0", app.Ui(() => Detail.Price));
            Assert.Equal(new[] { "正视图", "侧视图", "属性图" }, app.Ui(() => Detail.TagNameList.ToArray()));
            Assert.Equal(new[] { "宽度=620", "高度=2010", "材质=铝合金" }, app.Ui(() => Detail.Attributes.Select(a => a.Title + "=" + a.Note).ToArray()));
            Assert.Equal("单扇门", app.Ui(() => Detail.ComponentBrief.First(kv => kv.Title == "类别").Note));
            ListView brief = (ListView)App.Field(Detail, "lvComponentBrief");
            app.Ui(() => Detail.RefreshAll());
            // After RefreshAll the columns must fill the list's width less 18, with up to 3 pixels
            // of slack.
            Assert.InRange(app.Ui(() => brief.Width - 18 - brief.Columns.Cast<ColumnHeader>().Sum(c => c.Width)), 0, 3);

            PictureShowListUI pictures = (PictureShowListUI)App.Field(Detail, "psluiPicShowList");
            // The third picture, index 2, has to bring up the attribute table with one row for
            // each of the three attributes.
            app.Click(app.Ui(() => ((System.Collections.Generic.List<MyPictureBox>)App.Field(pictures, "listPic"))[2]));
            ListView table = (ListView)App.Field(pictures, "lvAttr");
            App.WaitFor(() => app.Ui(() => table.Visible && table.Items.Count == 3));

            app.WaitShown(FamilySameCtrl.Instance.SameUI, "单扇平开门01", "单扇平开门05", "单扇平开门09");
            // The refresh behind the 01, 05, 09 list, kept so it can be replayed as a late answer.
            object older = App.Field(FamilySameCtrl.Instance, "mostFresh");
            app.ClickUnit(FamilySameCtrl.Instance.SameUI, 2);
            app.WaitDetail("单扇平开门09");
            // The same-family list leaves out the family being shown, so opening 09 drops it.
            app.WaitShown(FamilySameCtrl.Instance.SameUI, "单扇平开门01", "单扇平开门05");
            App.Late(older);
            // The replayed older answer must not put 09 back.
            Assert.Equal(new[] { "单扇平开门01", "单扇平开门05" }, app.Shown(FamilySameCtrl.Instance.SameUI));

            app.Press(1);
            app.WaitShown(FamilyRecommendCtrl.Instance.RecommendUI2, "单扇平开门01", "单扇平开门05", "单扇平开门09");
            app.ClickUnit(FamilyRecommendCtrl.Instance.RecommendUI2, 1);
            app.WaitDetail("单扇平开门05");
            // Opening a recommendation from the evaluation view has to switch the window to
            // browsing.
            Assert.True(app.Ui(() => app.Main<FamilyBrowsingUI>("uiFamilyBrowsing").Visible));
        }

        [Fact]
        public void FreeFamilyIsLoadedIntoTheProjectOrOpened()
        {
            // LogIn returns at once when a token is already held.
            app.LogIn();
            OpenFromGrid("单扇门", 2, "单扇平开门03");
            // DownloadPath ends in "/", so the file name is appended directly.
            string file = app.Ui(() => SystemInfo.Instance.DownloadPath) + "单扇平开门03.rfa";

            app.ClickLater(app.Ui(() => (Control)App.Field(Detail, "btnDownload")));
            app.Click((Control)App.Field(app.Window<DownloadForm>(), "btnDownload"));
            Assert.Equal("下载完成，是否打开族文件？", app.Answer("Cancel"));
            // Declining to open and accepting the load should put the family and its type into the
            // project document.
            Assert.Equal("是否在当前工程中加载？", app.Answer("OK"));
            App.WaitFor(() => app.Ui(() => app.Host.DocumentLines()).Contains("    单扇平开门03 : M3-0921"));
            Assert.StartsWith("项目: ", app.Ui(() => app.Host.DocumentLines())[0]);
            Assert.True(File.Exists(file));

            app.ClickLater(app.Ui(() => (Control)App.Field(Detail, "btnDownload")));
            app.Click((Control)App.Field(app.Window<DownloadForm>(), "btnDownload"));
            Assert.Equal("下载完成，是否打开族文件？", app.Answer("OK"));
            // Opening instead asks about saving the current file; Cancel still leads to the family
            // document.
            Assert.Equal("当前文件未保存，是否保存？", app.Answer("Cancel"));
            App.WaitFor(() => app.Ui(() => app.Host.DocumentLines())[0] == "族文档: 单扇平开门03.rfa");
        }

        [Fact]
        public void PaidFamilyIsNotDownloaded()
        {
            app.LogIn();
            OpenFromGrid("单扇门", 3, "单扇平开门04");
            app.ClickLater(app.Ui(() => (Control)App.Field(Detail, "btnDownload")));
            DownloadForm form = app.Window<DownloadForm>();
            // Later, because the refusal appears as a modal message box.
            app.ClickLater((Control)App.Field(form, "btnDownload"));
            Assert.Contains("该族下载需收费", app.Answer());
            // The download form remains open after the refusal and is closed with its cancel
            // button.
            app.Click((Control)App.Field(form, "btnCancel"));
            Assert.False(File.Exists(app.Ui(() => SystemInfo.Instance.DownloadPath) + "单扇平开门04.rfa"));
        }

        [Fact]
        public void CustomisationReachesTheServerAndABadNumberIsRefused()
        {
            app.LogIn();
            OpenFromGrid("双扇门", 0, "双扇门01");
            app.ClickLater(app.Ui(() => (Control)App.Field(Detail, "btnCustomizedLib")));
            SubmitRequirementForm form = app.Window<SubmitRequirementForm>();
            app.Ui(() => ((TextBox)App.Field(form, "tbName")).Text = "王工");
            app.Ui(() => ((TextBox)App.Field(form, "tbContact")).Text = "12345");
            app.Ui(() => ((TextBox)App.Field(form, "tbDescribe")).Text = "加宽到1200");
            app.ClickLater((Control)App.Field(form, "btnSubmit"));
            // "12345" is refused as a phone number, and the form stays open for a second try.
            Assert.Equal("电话号码有误！", app.Answer());

            app.Ui(() => ((TextBox)App.Field(form, "tbContact")).Text = "0755-12345678");
            app.ClickLater((Control)App.Field(form, "btnSubmit"));
            Assert.Equal("提交成功，我们的服务人员会第一时间联系您", app.Answer());
            // The last line of requests.txt is the newest request the server stored.
            string request = File.ReadAllLines(Path.Combine(app.Store, "requests.txt")).Last();
            Assert.Contains("\"type\":\"customized\"", request);
            Assert.Contains("\"bimId\":\"B015\"", request);
            Assert.Contains("\"name\":\"王工\"", request);
            Assert.Contains("\"contactWay\":\"0755-12345678\"", request);
        }
    }
}
