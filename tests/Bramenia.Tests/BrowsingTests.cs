using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Bramenia.Tests
{
    /// <summary>The start, browsing, settings and the window itself.</summary>
    [Collection("App")]
    public class BrowsingTests
    {
        readonly App app;
        /// <summary>
        /// xUnit passes the single App of the "App" collection, so login state and the open window
        /// carry over from other test classes.
        /// </summary>
        public BrowsingTests(App app) { this.app = app; }

        /// <summary>
        /// Read anew on each use, so it always returns the BriefUI that the controller holds at
        /// that moment.
        /// </summary>
        FamilyBriefUI Grid { get { return FamilyBriefCtrl.Instance.BriefUI; } }

        [Fact]
        public void BrowsingButtonShowsTreeFirstRootAndRecommended()
        {
            // Button order matters: index 0 is what Browse presses, and index 1 is the evaluation
            // button used by Press(1).
            Assert.Equal(new[] { "族浏览", "族价值测评" }, app.Host.PushButtons.Select(b => b.Text));
            // LogIn in other tests leaves the token set, so the logged-out state is set here
            // explicitly.
            app.LogOut();
            app.Browse();
            app.ClickNode("公共族库");
            // Range(1, 12) with "00" gives 单扇平开门01 to 单扇平开门12, a full first page.
            app.WaitShown(Grid, Enumerable.Range(1, 12).Select(i => "单扇平开门" + i.ToString("00")).ToArray());
            app.WaitShown(FamilyRecommendCtrl.Instance.RecommendUI1, "单扇平开门01", "单扇平开门05", "单扇平开门09", "双扇门02");
            Assert.Equal(new[] { "公共族库", "我的族库" }, app.Ui(() => CategoryCtrl.Instance.RootCategory.Select(c => c.Name).ToArray()));
        }

        [Fact]
        public void EvaluationButtonShowsEvaluationView()
        {
            app.Press(1);
            App.WaitFor(() => app.Ui(() => app.Main<FamilyValueEvaluationUI>("uiFamilyValueEvaluation").Visible));
            Assert.False(app.Ui(() => app.Main<FamilyBrowsingUI>("uiFamilyBrowsing").Visible));
            app.Browse();
        }

        [Fact]
        public void CategoryPagesAndGoShowTheirFamilies()
        {
            app.Browse();
            app.ClickNode("窗");
            app.WaitShown(Grid, "平开窗01", "平开窗02", "平开窗03", "平开窗04", "推拉窗01", "推拉窗02", "推拉窗03");
            // Captured while the window category's refresh is the newest; after the door click it
            // becomes the older one.
            object windows = App.Field(FamilyBriefCtrl.Instance, "mostFresh");
            app.ClickNode("门");
            string[] doors = Enumerable.Range(1, 12).Select(i => "单扇平开门" + i.ToString("00")).ToArray();
            app.WaitShown(Grid, doors);
            PageControl pages = FamilyBriefCtrl.Instance.PageCtrl;
            // Runs the window refresh's worker again after the door answer; the grid must still
            // show the doors.
            App.Late(windows);
            Assert.Equal(doors, app.Shown(Grid));
            // 12 + 12 + 3 door families at twelve per page gives three pages, matching the
            // contents checked below.
            Assert.Equal(3, app.Ui(() => pages.MaxPage));
            // The page button is looked up by its MyText in the private listPage list.
            app.Click(app.Ui(() => ((System.Collections.Generic.List<MyButton>)App.Field(pages, "listPage")).First(b => b.MyText == "2")));
            app.WaitShown(Grid, "单扇平开门13", "单扇平开门14", "双扇门01", "双扇门02", "双扇门03", "双扇门04", "双扇门05", "双扇门06", "双扇门07", "双扇门08", "双扇门09", "双扇门10");
            app.Click((Control)App.Field(pages, "btLast"));
            app.WaitShown(Grid, "双扇门11", "双扇门12", "门洞");
            app.Ui(() => ((TextBox)App.Field(pages, "tbSkip")).Text = "2");
            app.Click((Control)App.Field(pages, "btSkip"));
            // Only the first name is checked, since page 2's full contents were already verified
            // above.
            App.WaitFor(() => app.Shown(Grid).First() == "单扇平开门13");
        }

        [Fact]
        public void SearchByEnterAndByButton()
        {
            // Starts in the evaluation view, because a search has to switch the window back to
            // browsing, as asserted below.
            app.Press(1);
            MyTextBox box = app.Main<MyTextBox>("tbSearch");
            app.Ui(() => box.Text = "泵");
            app.Ui(() => App.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return)));
            app.WaitShown(Grid, "离心水泵", "管道泵");
            Assert.False(app.Ui(() => app.Main<FamilyValueEvaluationUI>("uiFamilyValueEvaluation").Visible));
            Assert.True(app.Ui(() => app.Main<FamilyBrowsingUI>("uiFamilyBrowsing").Visible));
            app.Ui(() => box.Text = "双扇门1");
            // "双扇门1" matches only 双扇门10 to 12, because 双扇门01 does not contain that substring.
            app.Click(app.Main<MyButton>("btnSearch"));
            app.WaitShown(Grid, "双扇门10", "双扇门11", "双扇门12");
        }

        [Fact]
        public void RootWithoutSubCategoriesOffersRefresh()
        {
            app.LogOut();
            app.Browse();
            // Later, because this click opens a modal message box that would block a waiting
            // Invoke; Answer then finds it from the test thread.
            app.Later(() => app.ClickNode("我的族库"));
            Assert.Equal("当前数据为空，是否刷新数据？", app.Answer("Cancel"));
        }

        [Fact]
        public void FoldersAndExpandedCategoriesAreKeptOverARestart()
        {
            app.Browse();
            // Kept so that the real download folder can be put back at the end.
            string download = app.Ui(() => SystemInfo.Instance.DownloadPath);
            string dir = Path.Combine(App.Dir, "chosen");
            app.Ui(() => SystemInfo.Instance.DownloadPath = dir);
            app.Ui(() => SystemInfo.Instance.ImagePath = dir);
            TreeView tree = (TreeView)App.Field(app.Main<FamilyBrowsingUI>("uiFamilyBrowsing"), "tvFamilyClassify");
            app.Ui(() => App.Nodes(tree.Nodes).First(n => n.Text == "窗").Expand());

            // LoadData rereads the saved settings as a restart would; each path comes back with
            // "/" appended.
            app.Ui(() => SystemInfo.Instance.LoadData());
            Assert.Equal(dir + "/", app.Ui(() => SystemInfo.Instance.DownloadPath));
            Assert.Equal(dir + "/", app.Ui(() => SystemInfo.Instance.ImagePath));
            // Rebuilding the tree must expand 窗 again from the saved ExpandCategory.
            app.Ui(() => app.Main<FamilyBrowsingUI>("uiFamilyBrowsing").RefreshCategoryList());
            Assert.True(app.Ui(() => App.Nodes(tree.Nodes).First(n => n.Text == "窗").IsExpanded));

            app.Ui(() => App.Nodes(tree.Nodes).First(n => n.Text == "窗").Collapse());
            app.Ui(() => SystemInfo.Instance.DownloadPath = download);
            app.Ui(() => SystemInfo.Instance.ImagePath = download + "Image/");
            // Collapsing the node has to remove it from the saved list again.
            Assert.DoesNotContain("窗", app.Ui(() => SystemInfo.Instance.ExpandCategory));
        }

        [Fact]
        public void DragAndXThenShutdownEachReport()
        {
            app.Browse();
            // Pressed at client point (10, 10); moving the pointer to (110, 60) should place the
            // window at 110 − 10, 60 − 10 = (100, 50).
            app.Ui(() => App.Raise(MainForm.Instance, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0)));
            app.Ui(() => Cursor.Position = new Point(110, 60));
            app.Ui(() => App.Raise(MainForm.Instance, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0)));
            Assert.Equal(new Point(100, 50), app.Ui(() => MainForm.Instance.Location));

            string reports = Path.Combine(app.Store, "reports.txt");
            // The store outlives single tests, so reports already written are counted first.
            int before = File.Exists(reports) ? File.ReadAllLines(reports).Length : 0;
            app.Click(app.Main<MyButton>("btnExit"));
            Assert.False(app.Ui(() => MainForm.Instance.Visible));
            app.Ui(() => new Application().OnShutdown(null));
            // Two new "Use" lines are expected: one written by the X button and one by the
            // shutdown.
            Assert.Equal(before + 2, File.ReadAllLines(reports).Count(l => l.Contains("\"operation\":\"Use\"")));
        }
    }
}
