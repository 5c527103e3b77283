/*
 * Fetches the first page of recommended families similar to a given one, fills a list of Family
 * objects and the matching units of a FamilyBriefUI, and caches their images on disk. RefreshData
 * builds a fresh FamilySameCtrl holding the query and a list of empty Family slots, makes it
 * mostFresh and runs RefreshThread on it in a new thread. That thread queries the server and fills
 * the slots. It writes to the UI units only while it is still the singleton's mostFresh. It then
 * starts the UI's RefreshAll through a DelegateRefresh and downloads and saves any missing logo
 * and list images. Familys reads mostFresh's list, so UI must be set and RefreshData must have run
 * before it is read.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using System.Net;
using System.IO;

namespace Bramenia
{
    internal class FamilySameCtrl
    {
        bool IsAvailible = false;
        string CategoryID = "";
        string OwnerID = "";
        int PageSize = 0;
        /// <summary>
        /// Pre-filled in RefreshData with PageSize empty Family objects, so the worker thread can
        /// write to any index below PageSize.
        /// </summary>
        List<Family> FamilyList = new List<Family>();

        FamilySameCtrl() { }
        /// <summary>
        /// The class also makes extra instances of itself: each refresh runs on its own object, and
        /// only this static one's mostFresh decides which refresh is current.
        /// </summary>
        static volatile FamilySameCtrl _instance = new FamilySameCtrl();
        public static FamilySameCtrl Instance
        {
            get
            {
                return _instance;
            }
        }

        public FamilyBriefUI SameUI
        {
            get { return UI; }
            set { UI = value; }
        }
        FamilyBriefUI UI = null;

        public List<Family> Familys
        {
            get { return mostFresh.FamilyList; }
        }
        public bool DataAvailable
        {
            get { return IsAvailible; }
        }

        /// <summary>
        /// Set only by RefreshData; strBIMID holds the id of the family whose similar families are
        /// requested, and is copied to each worker object.
        /// </summary>
        FamilySameCtrl mostFresh;
        string strBIMID = "";
        public void RefreshData(string strCategoryID, string strOwnID, string strBIMID)
        {
            // Replacing mostFresh means Familys returns the newest request's list, even while an
            // older thread is still writing into the list it replaced, which it no longer shows.
            this.mostFresh = new FamilySameCtrl();
            this.mostFresh.UI = this.UI;
            this.mostFresh.CategoryID = strCategoryID;
            this.mostFresh.strBIMID = strBIMID;
            this.mostFresh.OwnerID = strOwnID;
            // PageSize comes from the UI's DisplayCount, so UI has to be set before the first
            // call; a count of zero gives no slots and leaves pageSize out of the request.
            this.mostFresh.PageSize = UI.DisplayCount;

            for (int i = 0; i < this.mostFresh.PageSize; i++)
            {
                this.mostFresh.FamilyList.Add(new Family());
            }

            Thread threadRefresh = new Thread(new ThreadStart(mostFresh.RefreshThread));
            threadRefresh.Start();
        }
        private void RefreshThread()
        {
            try
            {
                // Builds the query as JSON text and leaves out ownerId, categoryId and pageSize
                // when they are empty or zero; each field it includes ends with a comma because
                // the fixed tail always follows. For example, an empty owner, category C7 and page
                // size 4 give {"categoryId":"C7","pageSize":"4","currentPage":1,...}.
                string strSend = "{";
                if (OwnerID.Length > 0)
                {
                    strSend += "\"ownerId\":\"" + OwnerID + "\",";
                }
                if (CategoryID.Length > 0)
                {
                    strSend += "\"categoryId\":\"" + CategoryID + "\",";
                }
                if (PageSize > 0)
                {
                    strSend += "\"pageSize\":\"" + PageSize.ToString() + "\",";
                }
                strSend += "\"currentPage\":1,\"recommend\":1,\"sameBim\":\"" + strBIMID + "\"}";
                string strRecv = Http.Post(SystemInfo.Instance.RestServerURL + "bims/query.json", strSend, "BIM001", System.Text.Encoding.Default);
                // From here strSend is reused to collect, as a query string, the ids whose images
                // are missing.
                strSend = "";

                bool bFirst = true;

                JObject joAll = (JObject)JsonConvert.DeserializeObject(strRecv);
                JObject joItem = joAll["message"] as JObject;
                long lTotalSize = long.Parse(joItem["totalSize"].ToString());
                JArray jaPageList = JArray.Parse(joItem["pageList"].ToString());
                // Walks every slot, not every returned item: slots past the end of pageList get
                // empty strings, IsActive false and the default logo.
                for (int i = 0; i < this.PageSize; i++)
                {
                    JObject joItemList = (i < jaPageList.Count ? jaPageList[i] as JObject : null);
                    this.FamilyList[i].BIMID = (joItemList != null ? joItemList["bimId"].ToString() : "");
                    // The family being compared is skipped: it leaves the list, and the next one
                    // takes its slot.
                    if (this.FamilyList[i].BIMID != null && this.FamilyList[i].BIMID == this.strBIMID)
                    {
                        // Removing the item and stepping i back makes the loop's i++ revisit the
                        // same slot with the next item. For PageSize 4 and items [A, X, B, C],
                        // where X is the compared family, the slots become A, B, C and one
                        // inactive empty slot.
                        jaPageList.RemoveAt(i--);
                        continue;
                    }
                    this.FamilyList[i].Title = (joItemList != null ? joItemList["title"].ToString() : "");
                    this.FamilyList[i].CategoryID = (joItemList != null ? joItemList["categoryId"].ToString() : "");
                    this.FamilyList[i].OwnID = (joItemList != null ? joItemList["ownerId"].ToString() : "");
                    this.FamilyList[i].CategoryName = (joItemList != null ? joItemList["categoryName"].ToString() : "");
                    this.FamilyList[i].BIMFacilitatorID = (joItemList != null ? joItemList["bimFacilitatorId"].ToString() : "");
                    this.FamilyList[i].BIMFacilitatorName = (joItemList != null ? joItemList["bimFacilitatorName"].ToString() : "");
                    this.FamilyList[i].SourceType = this.FamilyList[i].BIMFacilitatorName;
                    this.FamilyList[i].RevitVersion = (joItemList != null ? joItemList["revitVersion"].ToString() : "");
                    this.FamilyList[i].Precision = (joItemList != null ? joItemList["precision"].ToString() : "");
                    this.FamilyList[i].CostType = (joItemList != null ? joItemList["costType"].ToString() : "");
                    this.FamilyList[i].Credit = (joItemList != null ? joItemList["credit"].ToString() : "");
                    this.FamilyList[i].Clicks = (joItemList != null ? joItemList["clicks"].ToString() : "");
                    this.FamilyList[i].Downs = (joItemList != null ? joItemList["downs"].ToString() : "");
                    this.FamilyList[i].Language = (joItemList != null ? joItemList["language"].ToString() : "");
                    this.FamilyList[i].PublishTime = (joItemList != null ? joItemList["publishTime"].ToString() : "");
                    // Active slots point at images cached under ImagePath in a folder named after
                    // the BIMID; empty slots get the bundled 3D logo and no list image.
                    this.FamilyList[i].PathFacilitatorLogo = joItemList != null ? SystemInfo.Instance.ImagePath + this.FamilyList[i].BIMID + "\\facilitatorLogo.jpeg" : SystemInfo.Instance.ImageResourcePath + "logo3D.jpg";
                    this.FamilyList[i].PathListImage = joItemList != null ? SystemInfo.Instance.ImagePath + this.FamilyList[i].BIMID + "\\listImage.jpeg" : "";
                    this.FamilyList[i].IsActive = joItemList != null;

                    // Only the newest refresh fills the shared units; an older answer that arrives
                    // later leaves them alone.
                    if (this == _instance.mostFresh)
                    {
                        // UIUnit is indexed by the same slot number, so the UI needs at least
                        // PageSize units.
                        this.UI.UIUnit[i].FamilyName = this.FamilyList[i].Title;
                        this.UI.UIUnit[i].EyeValue = this.FamilyList[i].Clicks;
                        this.UI.UIUnit[i].IsActive = this.FamilyList[i].IsActive;
                        this.UI.UIUnit[i].PicturePath = this.FamilyList[i].PathListImage;
                        this.UI.UIUnit[i].FirmLogo = this.FamilyList[i].PathFacilitatorLogo;
                    }
                    if (this.FamilyList[i].IsActive)
                    {
                        // A slot is queued for download when either of its two image files is
                        // missing; the first id starts the bimIds parameter, and each id is
                        // followed by a comma.
                        if (!System.IO.File.Exists(this.FamilyList[i].PathFacilitatorLogo) ||
                            !System.IO.File.Exists(this.FamilyList[i].PathListImage))
                        {
                            if (bFirst)
                            {
                                strSend += "bimIds=" + this.FamilyList[i].BIMID + ",";
                                bFirst = false;
                            }
                            else
                            {
                                strSend += this.FamilyList[i].BIMID + ",";
                            }
                            
                        }
                    }

                    if (i == this.FamilyList.Count)
                    {
                        break;
                    }
                }
                if (strSend.Length > 0)
                {
                    // Drops the trailing comma, so ids A and B give bimIds=A,B.
                    int index = strSend.LastIndexOf(',');
                    if (strSend.Length - 1 == index && index > 0)
                    {
                        strSend = strSend.Remove(index);
                    }
                }

                // The UI's RefreshAll is started on its own thread through DelegateRefresh before
                // the image download begins, whether or not any images are missing.
                DelegateRefresh dr = new DelegateRefresh();
                dr.mainThread = this.UI.RefreshAll;
                Thread threadRefresh = new Thread(new ThreadStart(dr.RefreshFunction));
                threadRefresh.Start();

                if (strSend.Length > 0)
                {
                    // The image request adds the fixed files value and, when an owner is set, the
                    // ownerId, for example bimIds=A,B&files=110000&ownerId=O1.
                    if (OwnerID != "")
                    {
                        strSend += "&files=110000&ownerId=" + OwnerID;
                    }
                    else
                    {
                        strSend += "&files=110000";
                    }
                    jaPageList = JArray.Parse(((JObject)JsonConvert.DeserializeObject(Http.Get(SystemInfo.Instance.RestServerURL + "bim/files.json", strSend, "BIMF002")))["message"].ToString());
                    foreach (JObject joItemList in jaPageList)
                    {
                        string strBIMID = joItemList["bimId"].ToString();
                        // The server's bimId becomes a folder name under ImagePath, so ids that
                        // are empty, made only of dots, or contain characters invalid in a file
                        // name are skipped.
                        if (!IsPlainFolderName(strBIMID))
                        {
                            continue;
                        }
                        string strPath = SystemInfo.Instance.ImagePath + strBIMID;
                        if (!System.IO.Directory.Exists(strPath))
                        {
                            System.IO.Directory.CreateDirectory(strPath);
                        }

                        string strImage = joItemList["facilitatorLogo"].ToString();
                        // An image is written only when the server sent data and no cached file
                        // exists, so a cached image is not replaced here; a decode or save failure
                        // is ignored, and the other images are still saved.
                        if (strImage.Length > 0 && !System.IO.File.Exists(strPath + "\\facilitatorLogo.jpeg"))
                        {
                            try
                            {
                                Byte[] bImage = Convert.FromBase64String(strImage);
                                MemoryStream ms = new MemoryStream();
                                ms.Write(bImage, 0, bImage.Length);
                                System.Drawing.Image imgLogo = System.Drawing.Image.FromStream(ms);
                                imgLogo.Save(strPath + "\\facilitatorLogo.jpeg");
                                imgLogo.Dispose();
                                ms.Dispose();
                            }
                            catch (System.Exception) { }
                        }

                        // The list image follows the same rule, under listImage.jpeg.
                        strImage = joItemList["listImage"].ToString();
                        if (strImage.Length > 0 && !System.IO.File.Exists(strPath + "\\listImage.jpeg"))
                        {
                            try
                            {
                                Byte[] bImage = Convert.FromBase64String(strImage);
                                MemoryStream ms = new MemoryStream();
                                ms.Write(bImage, 0, bImage.Length);
                                System.Drawing.Image imgList = System.Drawing.Image.FromStream(ms);
                                imgList.Save(strPath + "\\listImage.jpeg");
                                imgList.Dispose();
                                ms.Dispose();
                            }
                            catch (System.Exception) { }
                        }
                    } //foreach
                } 
            }
            catch (WebException)
            {
                // A network failure shows a message. Any other exception ends the thread silently,
                // leaving unfilled slots as empty Family objects and skipping the UI refresh if it
                // had not yet started.
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Returns true for a non-empty name that is not made only of dots and has none of the
        /// platform's invalid file-name characters; "", ".." and "a\b" all give false.
        /// </summary>
        internal static bool IsPlainFolderName(string strName)
        {
            return !string.IsNullOrEmpty(strName)
                && strName.Trim('.').Length > 0
                && strName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
