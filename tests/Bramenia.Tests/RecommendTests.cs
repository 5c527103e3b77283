/*
 * Checks that both recommendation views follow the selected category in the browsing tree. It also
 * checks that clicking a recommendation while its list is still being refreshed does not open a
 * family.
 */
using Xunit;

namespace Bramenia.Tests
{
    [Collection("App")]
    public class RecommendTests
    {
        readonly App app;
        public RecommendTests(App app) { this.app = app; }

        [Fact]
        public void RecommendedFamiliesFollowTheCategoryInBothViews()
        {
            app.Browse();
            app.ClickNode("窗");
            app.WaitShown(FamilyRecommendCtrl.Instance.RecommendUI1, "平开窗01");
            app.WaitShown(FamilyRecommendCtrl.Instance.RecommendUI2, "平开窗01");
            app.ClickNode("家具");
            app.WaitShown(FamilyRecommendCtrl.Instance.RecommendUI1, "办公桌");
            app.WaitShown(FamilyRecommendCtrl.Instance.RecommendUI2, "办公桌");
        }

        [Fact]
        public void ClickDuringARefreshOpensNothing()
        {
            app.Browse();
            app.ClickNode("窗");
            app.WaitShown(FamilyRecommendCtrl.Instance.RecommendUI1, "平开窗01");
            // With the server stopped, the 家具 refresh cannot finish, so unit 0 is clicked
            // mid-refresh and the view must stay in Rough mode.
            app.WhileServerStopped(() =>
            {
                app.ClickNode("家具");
                app.ClickUnit(FamilyRecommendCtrl.Instance.RecommendUI1, 0);
                Assert.Equal(FamilyBrowsingUI.Mode.Rough, app.Ui(() => app.Main<FamilyBrowsingUI>("uiFamilyBrowsing").ShowMode));
            });
            // Once the server is running again, the delayed refresh finishes with the 家具 items.
            app.WaitShown(FamilyRecommendCtrl.Instance.RecommendUI1, "办公桌");
        }
    }
}
