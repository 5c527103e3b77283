/*
 * Fetches one page of family summaries from a REST service on a background thread, fills the
 * page's UI units and pager, and keeps per-family image files on disk. RefreshData, called on the
 * shared instance, builds a new controller that holds the query and a list of empty Family slots,
 * stores it as mostFresh, and runs that controller's RefreshThread. The thread posts the query and
 * maps each returned item onto a slot. It compares each item's files JSON with the copy cached in
 * that item's folder to find stale images, then starts the UI and pager refreshes. Only the
 * controller that is still _instance.mostFresh writes the shared units, pager and availability
 * flag, so an older answer that arrives late cannot overwrite a newer page. Last, it requests
 * images for items whose list image or logo is missing or changed, and saves them into the
 * per-item folders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace Bramenia
{
    /// <summary>
    /// 家族信息摘要控制器类
    /// </summary>
    class FamilyBriefCtrl
    {
        /// <summary>
        /// Chooses what the string argument of RefreshData fills: ByCategory sets the category ID
        /// and clears the title; BySearch sets the title and clears the category.
        /// </summary>
        public enum StoreStyle { ByCategory, BySearch };

        /// <summary>
        /// Cleared by RefreshData on the calling controller. It is set true on the shared instance
        /// only by the refresh thread that is still the newest, once the pager values are written.
        /// </summary>
        bool bIsAvailable;

        //用于整个家族类的静态只读引用实例
        private static volatile FamilyBriefCtrl _instance = new FamilyBriefCtrl();
        //最大页码数
        private long nMaxPageCnt;
        //页面大小
        private int nPageSize;
        //页码
        private long nPageNum;
        //实体存储方式的枚举
        private StoreStyle ss;
        //控制器的分类编号
        private string strCategoryID="";
        //控制器的所有者的编号
        private string strOwnID="";
        //搜索关键词
        private string strTitle = "";
        //用户界面
        private FamilyBriefUI fbUI;
        //分页控制器
        private PageControl pc;
        //一页族信息的对象列表
        private List<Family> listFamily=new List<Family>();

        /// <summary>
        /// The controller built by the latest RefreshData call. Each refresh thread compares itself
        /// with _instance.mostFresh to learn whether a newer refresh has replaced it.
        /// </summary>
        private FamilyBriefCtrl mostFresh;

        /// <summary>
        /// construtor
        /// </summary>
        private FamilyBriefCtrl()
        {
        }

        #region getter&setter

        /// <summary>
        /// FamilyBriefCtrl的实例
        /// </summary>
        public static FamilyBriefCtrl Instance
        {
            get
            {
                // The instance is created eagerly by the static initializer, so every caller
                // shares one controller.
                return _instance;
            }
        }

        /// <summary>
        /// 此实例的存储方式(按某一分类或按搜索获取)
        /// </summary>
        public StoreStyle SS
        {
            get
            {
                return ss;
            }
        }

        /// <summary>
        /// 页面主界面
        /// </summary>
        public FamilyBriefUI BriefUI
        {
            get
            {
                return fbUI;
            }
            set
            {
                fbUI = value;
            }
        }

        /// <summary>
        /// 分页控制界面
        /// </summary>
        public PageControl PageCtrl
        {
            get
            {
                return pc;
            }
            set
            {
                pc = value;
            }
        }

        /// <summary>
        /// 一页族信息的对象数组
        /// </summary>
        public List<Family> Familys
        {
            get
            {
                // Returns the slots of the newest refresh, which its thread may still be filling.
                return mostFresh.listFamily;
            }
        }

        /// <summary>
        /// 确定数据是否可用
        /// </summary>
        public bool DataAvailable
        {
            get
            {
                return bIsAvailable;
            }
        }

        #endregion

        /// <summary>
        /// A bimId is used as a folder name under the image path. Empty, ".", ".." and names with
        /// invalid file-name characters (which include path separators) are rejected, so "a\\b"
        /// yields false.
        /// </summary>
        private static bool IsPlainName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Flattens a files JSON object into title/value pairs. Album entries get their index as a
        /// prefix, so two album items give "0thumbImageId", "0middleImageId", "1thumbImageId" and
        /// "1middleImageId".
        /// </summary>
        private List<KeyValue> FilesIDJsonToPair(string strJson)
        {
            List<KeyValue> kvList = new List<KeyValue>();
            // A missing key makes ToString throw on null; the empty catch then returns the pairs
            // added before the failure.
            try
            {
                JObject joFiles = (JObject)JsonConvert.DeserializeObject(strJson);
                kvList.Add(new KeyValue("facilitatorId", (joFiles["facilitatorId"]).ToString()));
                kvList.Add(new KeyValue("listImageId", (joFiles["listImageId"]).ToString()));
                kvList.Add(new KeyValue("coverImageId", (joFiles["coverImageId"]).ToString()));
                kvList.Add(new KeyValue("modelImageId", (joFiles["modelImageId"]).ToString()));
                kvList.Add(new KeyValue("resourceUrlId", (joFiles["resourceUrlId"]).ToString()));
                string album = (joFiles["album"]).ToString();
                if (album.Length > 0)
                {
                    JArray jaAlbum = JArray.Parse(album);
                    int nAlbumCount = 0;
                    foreach (JObject jobAlbum in jaAlbum)
                    {
                        string str = (jobAlbum["thumbImageId"]).ToString();
                        kvList.Add(new KeyValue(nAlbumCount.ToString() + "thumbImageId", str));
                        str = (jobAlbum["middleImageId"]).ToString();
                        kvList.Add(new KeyValue(nAlbumCount.ToString() + "middleImageId", str));
                        nAlbumCount++;
                    }
                }
            }
            catch (Exception)
            {
            }
            return kvList;
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        /// <param name="s">通过category或search刷新，需要带略写码（特别注意）.空字符不会添加到请求中;</param>
        /// <param name="sOwnID">通过个人ID获取时，需要输入ID.空字符不会添加到请求中;</param>
        /// <param name="nOldPage">旧页码，用于刷新时保存之前页码;0为第一页，此参数不会做正确性校验，所以请确保参数的正确性;</param>
        /// <param name="ssStyle">族信息存储方式;</param>
        public void RefreshData(string s, string sOwnID, long nOldPage, StoreStyle ssStyle)
        {
            try
            {
                // Each refresh gets its own controller and list, so an older thread still running
                // writes only into its own slots, not the newest ones.
                mostFresh = new FamilyBriefCtrl();
                mostFresh.fbUI = fbUI;
                mostFresh.pc = pc;
                ss = ssStyle;
                // Set false on the caller. DataAvailable reads the shared instance, which stays
                // false until the newest thread finishes its parse and pager update.
                bIsAvailable = false;

                mostFresh.strOwnID = sOwnID;
                if (ssStyle == StoreStyle.ByCategory)
                {
                    mostFresh.strCategoryID = s;
                    mostFresh.strTitle = "";
                }
                else
                {
                    mostFresh.strCategoryID = "";
                    // In search mode an empty string reuses the caller's previous title: searching
                    // "door" and then passing "" searches "door" again.
                    mostFresh.strTitle = strTitle = s.Length > 0 ? s : strTitle;
                }
                // The page number sent to the server starts at 1, so 0 maps to 1 and any other
                // value is sent unchanged, e.g. 3 stays 3.
                mostFresh.nPageNum = (0 == nOldPage) ? 1 : nOldPage;
                mostFresh.nPageSize = fbUI.DisplayCount;
                // RefreshThread indexes listFamily and fbUI.UIUnit from 0 to nPageSize-1, so the
                // slots must exist before the thread starts.
                for (int i = 0; i < mostFresh.nPageSize; i++)
                {
                    mostFresh.listFamily.Add(new Family());
                }

                Thread thRefresh = new Thread(mostFresh.RefreshThread);//线程建立
                thRefresh.Start();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取族信息的线程
        /// </summary>
        private void RefreshThread()
        {
            try
            {
                bool bFirst = false;
                // Builds the query JSON by hand; bFirst records whether a comma must come before
                // the next field. With no title, category "C1", no owner, page 2 and size 12 it
                // yields {"categoryId":"C1","currentPage":"2","pageSize":"12"}.
                string strIDJsonT = "{";
                if (strTitle.Length > 0)
                {
                    // Only the title is converted and URL-encoded; the other values are inserted
                    // as they are.
                    strIDJsonT += "\"title\":\"" + Http.UrlEncode(Http.GB2312ToUTF8(strTitle)) + "\"";
                    bFirst = true;
                }
                if (strCategoryID.Length > 0)
                {
                    if (bFirst)
                    {
                        strIDJsonT += ",";
                    }
                    strIDJsonT += "\"categoryId\":\"" + strCategoryID + "\"";
                    bFirst = true;
                }
                if (strOwnID.Length > 0)
                {
                    if (bFirst)
                    {
                        strIDJsonT += ",";
                    }
                    strIDJsonT += "\"ownerId\":\"" + strOwnID + "\"";
                    bFirst = true;
                }
                if (nPageNum > 0)
                {
                    if (bFirst)
                    {
                        strIDJsonT += ",";
                    }
                    strIDJsonT += "\"currentPage\":\"" + nPageNum.ToString() + "\"";
                    bFirst = true;
                }
                if (nPageSize > 0)
                {
                    if (bFirst)
                    {
                        strIDJsonT += ",";
                    }
                    strIDJsonT += "\"pageSize\":\"" + nPageSize.ToString() + "\"";
                    bFirst = true;
                }
                strIDJsonT += "}";
                string strRecv = Http.Post(SystemInfo.Instance.RestServerURL + "bims/query.json", strIDJsonT, "BIM001", Encoding.Default);
                // The same variable is reused to build the query string for the image request;
                // bFirst now means the next ID is the first in that list.
                strIDJsonT = "";
                bFirst = true;
                JObject joAll = (JObject)JsonConvert.DeserializeObject(strRecv);
                JObject joItem = (JObject)joAll["message"];
                long nSum = long.Parse((joItem["totalSize"]).ToString());
                // Rounds the page count up: totalSize 25 with pageSize 12 gives 25/12 ≈ 2.08, so 3
                // pages.
                nMaxPageCnt = long.Parse(Math.Ceiling(Convert.ToDecimal((double)nSum / nPageSize)).ToString());
                string strList = (joItem["pageList"]).ToString();
                JArray jaList = JArray.Parse(strList);
                // Walks every slot, not just the returned items. Slots past the end of pageList
                // get empty values and IsActive false, so a short last page clears entries left
                // over from an earlier fill.
                for (int i = 0; i < nPageSize; i++)
                {
                    JObject joFamily = (i < jaList.Count) ? (JObject)jaList[i] : null;
                    listFamily[i].IsActive = (joFamily != null);

                    #region listFamily[i]赋值
                    listFamily[i].BIMID = (joFamily != null) ? (joFamily["bimId"]).ToString() : "";
                    // Only items whose ID is a plain file name get an image folder, image paths
                    // and cache handling.
                    bool bHasFolder = (joFamily != null) && IsPlainName(listFamily[i].BIMID);
                    listFamily[i].Title = (joFamily != null) ? (joFamily["title"]).ToString() : "";
                    listFamily[i].CategoryID = (joFamily != null) ? (joFamily["categoryId"]).ToString() : "";
                    listFamily[i].OwnID = (joFamily != null) ? (joFamily["ownerId"]).ToString() : "";
                    listFamily[i].CategoryName = (joFamily != null) ? (joFamily["categoryName"]).ToString() : "";
                    listFamily[i].BIMFacilitatorID = (joFamily != null) ? (joFamily["bimFacilitatorId"]).ToString() : "";
                    listFamily[i].BIMFacilitatorName = (joFamily != null) ? (joFamily["bimFacilitatorName"]).ToString() : "";
                    listFamily[i].SourceType = listFamily[i].BIMFacilitatorName;
                    listFamily[i].RevitVersion = (joFamily != null) ? (joFamily["revitVersion"]).ToString() : "";
                    listFamily[i].Precision = (joFamily != null) ? (joFamily["precision"]).ToString() : "";
                    listFamily[i].CostType = (joFamily != null) ? (joFamily["costType"]).ToString() : "";
                    listFamily[i].Credit = (joFamily != null) ? (joFamily["credit"]).ToString() : "";
                    listFamily[i].Clicks = (joFamily != null) ? (joFamily["clicks"]).ToString() : "";
                    listFamily[i].Downs = (joFamily != null) ? (joFamily["downs"]).ToString() : "";
                    listFamily[i].Language = (joFamily != null) ? (joFamily["language"]).ToString() : "";
                    listFamily[i].PublishTime = (joFamily != null) ? (joFamily["publishTime"]).ToString() : "";
                    listFamily[i].PathFacilitatorLogo = bHasFolder ? (SystemInfo.Instance.ImagePath + listFamily[i].BIMID + "\\facilitatorLogo.jpeg") : "";
                    listFamily[i].PathListImage = bHasFolder ? (SystemInfo.Instance.ImagePath + listFamily[i].BIMID + "\\listImage.jpeg") : "";

                    string strSaveFolder = SystemInfo.Instance.ImagePath + listFamily[i].BIMID;
                    if (bHasFolder&&(!Directory.Exists(strSaveFolder)))
                    {
                        Directory.CreateDirectory(strSaveFolder);
                    }

                    try
                    {
                        if (bHasFolder)
                        {
                            listFamily[i].NeedUpdataPicName.Clear();
                            // The cache file holds the item's last received filesJson. It is
                            // stored as <ImagePath><id>/<id>.txt.
                            string strFileJsonPath = SystemInfo.Instance.ImagePath + listFamily[i].BIMID + "/" + listFamily[i].BIMID + ".txt";
                            if (File.Exists(strFileJsonPath))
                            {
                                StreamReader sr = new StreamReader(strFileJsonPath, Encoding.UTF8);
                                string strHere = sr.ReadToEnd();
                                sr.Close();
                                List<KeyValue> kvCached = FilesIDJsonToPair(strHere);
                                List<KeyValue> kvReceived = FilesIDJsonToPair((joFamily["filesJson"]).ToString());
                                bool needDelete = false;
                                // Both loops run backwards so RemoveAt does not shift entries not
                                // yet visited. Example: cached {listImageId:A, coverImageId:B} and
                                // received {listImageId:A2, modelImageId:M} give listImageId
                                // (changed), then modelImageId (new) and coverImageId (gone).
                                for (int j = (kvReceived.Count - 1); j >= 0; j--)
                                {
                                    needDelete = false;
                                    for (int h = (kvCached.Count - 1); h >= 0; h--)
                                    {
                                        if (kvReceived[j].Title == kvCached[h].Title)
                                        {
                                            if (kvReceived[j].Note != kvCached[h].Note)
                                                listFamily[i].NeedUpdataPicName.Add(kvReceived[j].Title);
                                            kvCached.RemoveAt(h);
                                            needDelete = true;
                                            break;
                                        }
                                    }
                                    if (needDelete)
                                        kvReceived.RemoveAt(j);
                                }
                                foreach (KeyValue kvt in kvReceived)
                                    listFamily[i].NeedUpdataPicName.Add(kvt.Title);
                                foreach (KeyValue kvt in kvCached)
                                    listFamily[i].NeedUpdataPicName.Add(kvt.Title);
                                // Overwrites the cache with the received JSON, so the next refresh
                                // compares against this answer.
                                FileStream fs = new FileStream(strFileJsonPath, FileMode.Create);
                                StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                                sw.Write((joFamily["filesJson"]).ToString());
                                sw.Flush();
                                sw.Close();
                                fs.Close();
                            }
                            else
                            {
                                // Without a cache file, every received key counts as needing an
                                // update.
                                List<KeyValue> kvReceived = FilesIDJsonToPair((joFamily["filesJson"]).ToString());
                                foreach (KeyValue kvt in kvReceived)
                                    listFamily[i].NeedUpdataPicName.Add(kvt.Title);
                                FileStream fs = new FileStream(strFileJsonPath, FileMode.Create);
                                StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                                sw.Write((joFamily["filesJson"]).ToString());
                                sw.Flush();
                                sw.Close();
                                fs.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    #endregion

                    // Only the newest refresh fills the shared units; an older answer that arrives
                    // later leaves them alone.
                    if (this == _instance.mostFresh)
                    {
                        fbUI.UIUnit[i].FamilyName = listFamily[i].Title;
                        fbUI.UIUnit[i].EyeValue = listFamily[i].Clicks;
                        fbUI.UIUnit[i].IsActive = listFamily[i].IsActive;
                        fbUI.UIUnit[i].PicturePath = listFamily[i].PathListImage;
                        fbUI.UIUnit[i].FirmLogo = listFamily[i].PathFacilitatorLogo;
                    }

                    // Find returns the key when it is present and null otherwise. Only changes to
                    // these two keys force an image download; other stale keys are only recorded.
                    string strNeedUpdataFacilitatorLogo = listFamily[i].NeedUpdataPicName.Find(o => o=="facilitatorId");
                    string strNeedUpdataListImage = listFamily[i].NeedUpdataPicName.Find(o => o == "listImageId");
                    if (listFamily[i].IsActive && bHasFolder)
                    {
                        // Both cached images are deleted and the item is queued for download when
                        // either file is missing or either key changed.
                        if (!File.Exists(listFamily[i].PathFacilitatorLogo) || !File.Exists(listFamily[i].PathListImage)
                            || strNeedUpdataFacilitatorLogo != null || strNeedUpdataListImage != null)
                        {
                            try
                            {
                                if (File.Exists(listFamily[i].PathFacilitatorLogo))
                                {
                                    File.Delete(listFamily[i].PathFacilitatorLogo); 
                                }
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                if (File.Exists(listFamily[i].PathListImage))
                                {
                                    File.Delete(listFamily[i].PathListImage);
                                }
                            }
                            catch (Exception)
                            {
                            }
                            // Appends the ID to a comma list that starts with "bimIds="; IDs X and
                            // Y give "bimIds=X,Y,".
                            if (bFirst)
                            {
                                strIDJsonT += "bimIds=" + listFamily[i].BIMID + ",";
                                bFirst = false;
                            }
                            else
                            {
                                strIDJsonT += listFamily[i].BIMID + ",";
                            }
                        }
                    }
                }
                if (strIDJsonT.Length > 0)
                {
                    // Strips the trailing comma, turning "bimIds=X,Y," into "bimIds=X,Y".
                    int nComma = strIDJsonT.LastIndexOf(',');
                    if ((strIDJsonT.Length - 1) == nComma)
                    {
                        if (nComma > 0)
                        {
                            strIDJsonT=strIDJsonT.Remove(nComma);
                        }
                    }
                }

                // The UI refresh is started on its own thread by every refresh, including one that
                // is no longer the newest.
                Thread thRefreshUI = new Thread((new DelegateRefresh() { mainThread = new DelegateRefresh.refreshDelegate(fbUI.RefreshAll) }).RefreshFunction);
                thRefreshUI.Start();

                // The pager values must be set before its refresh thread starts, because RefreshUI
                // reads them; like the units, only by the newest refresh.
                if (this == _instance.mostFresh)
                {
                    pc.MaxPage = nMaxPageCnt;
                    pc.CurShowPage = nPageNum;
                    _instance.bIsAvailable = true;
                }
                Thread thRefreshPage = new Thread((new DelegateRefresh() { mainThread = new DelegateRefresh.refreshDelegate(pc.RefreshUI) }).RefreshFunction);
                thRefreshPage.Start();

                // Runs only when at least one item was queued. The owner ID is added when the
                // refresh was made for an owner.
                if (strIDJsonT.Length > 0)
                {
                    if (strOwnID != "")
                    {
                        strIDJsonT += "&files=110000" + "&ownerId=" + strOwnID;
                    }
                    else
                    {
                        strIDJsonT += "&files=110000";
                    }
                    joAll = (JObject)JsonConvert.DeserializeObject(Http.Get(SystemInfo.Instance.RestServerURL + "bim/files.json",
                        strIDJsonT, "BIMF002"));
                    strList = (joAll["message"]).ToString();
                    jaList = JArray.Parse(strList);
                    foreach (JObject joFile in jaList)
                    {
                        // Names that fail IsPlainName are skipped, so images are written only into
                        // a single folder under the image path.
                        string strBIMID = (joFile["bimId"]).ToString();
                        if (!IsPlainName(strBIMID))
                        {
                            continue;
                        }
                        string strFolder = SystemInfo.Instance.ImagePath + strBIMID;
                        if (!Directory.Exists(strFolder))
                        {
                            Directory.CreateDirectory(strFolder);
                        }
                        string strImage = (joFile["facilitatorLogo"]).ToString();
                        if (strImage.Length > 0)
                        {
                            try
                            {
                                // The image is decoded from Base64 and loaded from memory. The
                                // using blocks dispose the image before its stream, since an image
                                // loaded from a stream needs the stream open while in use. A bad
                                // payload is skipped by the empty catch.
                                byte[] btmp = Convert.FromBase64String(strImage);
                                MemoryStream ms = new MemoryStream();
                                ms.Write(btmp, 0, btmp.Length);
                                using (ms)
                                using (Image im = Bitmap.FromStream(ms))
                                    im.Save(strFolder + "\\" + "facilitatorLogo.jpeg");
                            }
                            catch (Exception)
                            {
                            }
                        }
                        strImage = (joFile["listImage"]).ToString();
                        if (strImage.Length > 0)
                        {
                            try
                            {
                                byte[] btmp = Convert.FromBase64String(strImage);
                                MemoryStream ms = new MemoryStream();
                                ms.Write(btmp, 0, btmp.Length);
                                using (ms)
                                using (Image im = Bitmap.FromStream(ms))
                                    im.Save(strFolder + "\\" + "listImage.jpeg");
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
            catch (NotSupportedException)
            {
            }
            catch (WebException)
            {
                // A network failure shows this notice. All other failures end the thread silently,
                // and DataAvailable stays false if the failure comes before the pager update.
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
            catch (Exception)
            {
            }
            finally
            {
            }
        }
    }
}
