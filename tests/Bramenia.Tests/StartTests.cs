using System.Linq;
using Xunit;

namespace Bramenia.Tests
{
    [Collection("App")]
    public class StartTests
    {
        readonly App app;
        public StartTests(App app) { this.app = app; }

        [Fact]
        public void BrowsingButtonOpensTheWindowOnTheFirstRootsFamilies()
        {
            Assert.Equal(new[] { "族浏览", "族价值测评" }, app.Host.PushButtons.Select(b => b.Text));
            app.Ui(() => app.Host.Run(app.Host.PushButtons[0]));
            App.WaitFor(() => app.Ui(() => FamilyBriefCtrl.Instance.BriefUI.UIUnit[0].FamilyName) == "单扇平开门01");
            Assert.True(app.Ui(() => MainForm.Instance.Visible));
        }
    }
}
