using System;
using System.Collections.Generic;

namespace Bramenia
{
    /// <summary>
    /// 最新推荐：当前分类下服务器推荐的族。浏览界面和价值测评界面各绑定一个列表，
    /// 每个列表由自己的FamilySameCtrl按recommend=1查询当前分类（不排除任何族）并填充。
    /// </summary>
    internal class FamilyRecommendCtrl
    {
        FamilySameCtrl recommend1 = new FamilySameCtrl();
        FamilySameCtrl recommend2 = new FamilySameCtrl();

        FamilyRecommendCtrl() { }
        static volatile FamilyRecommendCtrl _instance = new FamilyRecommendCtrl();
        public static FamilyRecommendCtrl Instance
        {
            get
            {
                return _instance;
            }
        }

        public FamilyBriefUI RecommendUI1
        {
            get { return recommend1.SameUI; }
            set { recommend1.SameUI = value; }
        }
        public FamilyBriefUI RecommendUI2
        {
            get { return recommend2.SameUI; }
            set { recommend2.SameUI = value; }
        }

        /// <summary>
        /// Both grids get the same query, so the first one's list stands for both.
        /// </summary>
        public List<Family> Familys
        {
            get { return recommend1.Familys; }
        }

        public void RefreshData()
        {
            try
            {
                // No family is left out: null, because FamilySameCtrl skips the slots whose bimId
                // equals it, and empty slots have the bimId "".
                Category c = CategoryCtrl.Instance.CurSelCategory;
                recommend1.RefreshData(c.ID, c.OwnerID, null);
                recommend2.RefreshData(c.ID, c.OwnerID, null);
            }
            catch (Exception)
            {
            }
        }
    }
}
