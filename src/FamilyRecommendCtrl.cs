/*
 * Loads the recommended families of the selected category into two brief grids that show the same
 * list. The singleton holds the grids. Each RefreshData call makes a new instance only to carry
 * one list, records it in mostFresh, and queries on a worker thread. A worker that finishes after
 * a newer refresh has begun leaves the grids alone. Otherwise the worker fills every grid unit,
 * whether real or blank, refreshes both grids, and then fetches and caches the logo and list
 * picture of families not yet on disk through FamilyDetailCtrl.SavePicture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bramenia
{
    /// <summary>
    /// 最新推荐：当前分类下服务器推荐的族，填入浏览界面和价值测评界面各自绑定的列表
    /// </summary>
    internal class FamilyRecommendCtrl
    {
        /// <summary>
        /// Both grids must be set before RefreshData. ui1's DisplayCount sets both the list length
        /// and the page size, and ui2 needs at least that many units because both grids are filled
        /// up to that count.
        /// </summary>
        FamilyBriefUI ui1 = null;
        FamilyBriefUI ui2 = null;
        /// <summary>
        /// Filled only on the instances that RefreshData creates; the singleton's own list stays
        /// empty.
        /// </summary>
        List<Family> FamilyList = new List<Family>();

        FamilyRecommendCtrl() { }
        /// <summary>
        /// Built when the class is first used. The private constructor is also called by
        /// RefreshData, but only to make list carriers.
        /// </summary>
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
            get { return ui1; }
            set { ui1 = value; }
        }
        public FamilyBriefUI RecommendUI2
        {
            get { return ui2; }
            set { ui2 = value; }
        }

        /// <summary>
        /// The families of the newest refresh, in the order both grids show them.
        /// </summary>
        public List<Family> Familys
        {
            // mostFresh is null until the first RefreshData, so that call must come before this is
            // read. During a refresh the list holds blank families until the worker replaces them
            // one by one.
            get { return mostFresh.FamilyList; }
        }

        /// <summary>
        /// The instance made by the latest RefreshData. Each worker compares its own instance
        /// against it before touching the grids.
        /// </summary>
        FamilyRecommendCtrl mostFresh = null;

        /// <summary>
        /// Each call builds a fresh instance for its list and queries on a worker thread; only the
        /// newest one fills the grids.
        /// </summary>
        public void RefreshData()
        {
            try
            {
                // The category is read on the calling thread and its ids are passed by value, so a
                // selection change during the query does not alter this refresh.
                Category c = CategoryCtrl.Instance.CurSelCategory;
                // mostFresh is replaced before the worker starts, so any older worker still
                // running fails its check.
                FamilyRecommendCtrl fresh = mostFresh = new FamilyRecommendCtrl();
                // One blank, inactive family a displayed unit, so a click before the answer opens nothing.
                for (int i = 0; i < ui1.DisplayCount; i++)
                {
                    fresh.FamilyList.Add(new Family());
                }
                Thread threadRefresh = new Thread(() => RefreshThread(fresh, c.ID, c.OwnerID));
                threadRefresh.Start();
            }
            catch (Exception)
            {
            }
        }

        private void RefreshThread(FamilyRecommendCtrl fresh, string strCategoryID, string strOwnerID)
        {
            try
            {
                // The page size equals the grid's unit count, so one page fills the grid, and
                // currentPage is always 1.
                int nPageSize = ui1.DisplayCount;
                // Empty ids are left out. For example, ownerId "", categoryId "12" and 8 units
                // give {"categoryId":"12","pageSize":"8","currentPage":1,"recommend":1}.
                string strSend = "{" + (strOwnerID.Length > 0 ? "\"ownerId\":\"" + strOwnerID + "\"," : "")
                    + (strCategoryID.Length > 0 ? "\"categoryId\":\"" + strCategoryID + "\"," : "")
                    + "\"pageSize\":\"" + nPageSize + "\",\"currentPage\":1,\"recommend\":1}";
                JObject joAll = (JObject)JsonConvert.DeserializeObject(Http.Post(SystemInfo.Instance.RestServerURL + "bims/query.json", strSend, "BIM001", System.Text.Encoding.Default));
                // The page list may hold fewer items than the page size.
                JArray jaPageList = JArray.Parse(joAll["message"]["pageList"].ToString());

                // Ids whose logo or list image is not cached yet, as "a,b,c".
                string strBIMIDs = "";
                // Every unit index gets an entry. For example, 8 units and 5 returned items leave
                // units 5 to 7 with blank families.
                for (int i = 0; i < nPageSize; i++)
                {
                    // A blank entry carries empty strings in every text field the grids read.
                    Family f = new Family() { Title = "", Clicks = "", PathListImage = "", PathFacilitatorLogo = "" };
                    if (i < jaPageList.Count)
                    {
                        // The query's keys match Family's properties but for ownerId.
                        f = jaPageList[i].ToObject<Family>();
                        f.OwnID = jaPageList[i]["ownerId"].ToString();
                        f.SourceType = f.BIMFacilitatorName;
                        f.IsActive = true;
                        // These paths are set whether or not the files exist yet; the fetch below
                        // fills in the missing ones.
                        f.PathFacilitatorLogo = SystemInfo.Instance.ImagePath + f.BIMID + "\\facilitatorLogo.jpeg";
                        f.PathListImage = SystemInfo.Instance.ImagePath + f.BIMID + "\\listImage.jpeg";
                        // Only ids that pass IsPlainFolderName and lack either picture are queued.
                        // For example, ids 7 and 9 with missing files give "7,9".
                        if (FamilySameCtrl.IsPlainFolderName(f.BIMID) && (!File.Exists(f.PathFacilitatorLogo) || !File.Exists(f.PathListImage)))
                        {
                            strBIMIDs += (strBIMIDs.Length > 0 ? "," : "") + f.BIMID;
                        }
                    }
                    // Replaces the placeholder at the same index, so Familys keeps the grids'
                    // order.
                    fresh.FamilyList[i] = f;
                }

                // A newer refresh has started meanwhile and fills the grids itself.
                if (fresh != mostFresh)
                {
                    return;
                }
                // Both grids receive identical data from the same list.
                foreach (FamilyBriefUI ui in new FamilyBriefUI[] { ui1, ui2 })
                {
                    for (int i = 0; i < nPageSize; i++)
                    {
                        ui.UIUnit[i].FamilyName = fresh.FamilyList[i].Title;
                        ui.UIUnit[i].EyeValue = fresh.FamilyList[i].Clicks;
                        ui.UIUnit[i].IsActive = fresh.FamilyList[i].IsActive;
                        ui.UIUnit[i].PicturePath = fresh.FamilyList[i].PathListImage;
                        ui.UIUnit[i].FirmLogo = fresh.FamilyList[i].PathFacilitatorLogo;
                    }
                    // Each grid's RefreshAll is handed to a DelegateRefresh whose RefreshFunction
                    // runs on a new thread, so this worker goes straight on to the picture fetch.
                    DelegateRefresh dr = new DelegateRefresh();
                    dr.mainThread = ui.RefreshAll;
                    Thread threadRefresh = new Thread(new ThreadStart(dr.RefreshFunction));
                    threadRefresh.Start();
                }

                // The grids were refreshed above, before the pictures below are saved, so the
                // paths they were given may not exist yet at that refresh.
                if (strBIMIDs.Length > 0)
                {
                    // ownerId is added only when present, matching the query above.
                    string strQuery = "bimIds=" + strBIMIDs + "&files=110000" + (strOwnerID.Length > 0 ? "&ownerId=" + strOwnerID : "");
                    JObject joFiles = (JObject)JsonConvert.DeserializeObject(Http.Get(SystemInfo.Instance.RestServerURL + "bim/files.json", strQuery, "BIMF002"));
                    foreach (JObject joFile in JArray.Parse(joFiles["message"].ToString()))
                    {
                        // Only the ids asked for become folders under ImagePath.
                        Family f = fresh.FamilyList.Find(o => o.IsActive && o.BIMID == joFile["bimId"].ToString());
                        if (f == null || !FamilySameCtrl.IsPlainFolderName(f.BIMID))
                        {
                            continue;
                        }
                        // The folder must exist before SavePicture writes into it.
                        Directory.CreateDirectory(SystemInfo.Instance.ImagePath + f.BIMID);
                        // A picture is written when its file is missing or the family's
                        // NeedUpdataPicName holds facilitatorLogoId or listImageId. An empty
                        // base64 string writes nothing.
                        FamilyDetailCtrl.SavePicture(f, joFile["facilitatorLogo"].ToString(), SystemInfo.Instance.ImagePath + f.BIMID + "\\", "facilitatorLogo");
                        FamilyDetailCtrl.SavePicture(f, joFile["listImage"].ToString(), SystemInfo.Instance.ImagePath + f.BIMID + "\\", "listImage");
                    }
                }
            }
            catch (WebException)
            {
                // Only network failures are reported, and the grids keep what was already shown.
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
            catch (Exception)
            {
            }
        }
    }
}
