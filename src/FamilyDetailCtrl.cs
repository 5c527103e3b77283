/*
 * Drives the family detail view from one shared instance. RefreshData first shows the fields a
 * Family already holds and blanks the picture and attribute parts. It then starts a worker that
 * fetches the cover, album and attributes, saves the pictures in a folder per BIMID, and passes
 * them to the view only if that family is still the current one. DownLoad and Customized act on
 * that current family, so RefreshData must have run first, and FBDUI must be set before
 * RefreshData. SavePicture is also used by the recommendation grid to cache base64 pictures as
 * files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Bramenia
{
    /// <summary>
    /// 族详细信息控制器：详细界面的数据、族下载、同类族定制
    /// </summary>
    internal class FamilyDetailCtrl
    {
        /// <summary>
        /// Must be set through FBDUI before RefreshData, which writes to it at once.
        /// </summary>
        FamilyBrowsingDetailedUI fbdUI;
        /// <summary>
        /// The family last passed to RefreshData, and null until then. Workers compare against it
        /// to drop stale results, and DownLoad and Customized read it.
        /// </summary>
        Family fCurrent;

        FamilyDetailCtrl() { }
        /// <summary>
        /// Built when the class is first used and the constructor is private, so Instance never
        /// returns null and there is only this one instance.
        /// </summary>
        static volatile FamilyDetailCtrl _instance = new FamilyDetailCtrl();
        public static FamilyDetailCtrl Instance
        {
            get
            {
                return _instance;
            }
        }

        public FamilyBrowsingDetailedUI FBDUI
        {
            get { return fbdUI; }
            set { fbdUI = value; }
        }
        public Family CurrentFamily
        {
            get { return fCurrent; }
        }

        /// <summary>
        /// Shows the family's own fields at once, then fetches its cover, album and attributes on a
        /// worker thread and shows them too.
        /// </summary>
        public void RefreshData(Family f)
        {
            // Set before the worker starts, so the worker's check at its end sees this family as
            // current; a later call replaces it, and this call's worker then skips the view
            // update.
            fCurrent = f;
            fbdUI.Name = f.Title;
            fbdUI.Price = f.Credit;
            fbdUI.FirmLogoPath = f.PathFacilitatorLogo;
            // 两行，每行四项
            fbdUI.ComponentBrief = new List<KeyValue> {
                new KeyValue("类别", f.CategoryName), new KeyValue("提供商", f.BIMFacilitatorName),
                new KeyValue("Revit版本", f.RevitVersion), new KeyValue("精度", f.Precision),
                new KeyValue("收费方式", f.CostType), new KeyValue("语言", f.Language),
                new KeyValue("浏览量", f.Clicks), new KeyValue("下载量", f.Downs) };
            // Emptied so the previous family's pictures, tags and attributes do not stay on screen
            // while the worker loads this family's.
            fbdUI.CoverImagePath = "";
            fbdUI.ThumbImagePathList = new List<string>();
            fbdUI.MiddleImagePathList = new List<string>();
            fbdUI.TagNameList = new List<string>();
            fbdUI.Attributes = new List<KeyValue>();
            fbdUI.RefreshAll();

            // The lambda captures f rather than fCurrent, so the worker keeps working on this
            // family even if another one is opened before it ends.
            Thread thRefresh = new Thread(() => RefreshThread(f));
            thRefresh.Start();
        }

        private void RefreshThread(Family f)
        {
            try
            {
                // The request names this family's BIMID. The answer's message is parsed again as
                // an array, and only its first item is read.
                JObject joAll = (JObject)JsonConvert.DeserializeObject(Http.Get(SystemInfo.Instance.RestServerURL + "bim/files.json",
                    "bimIds=" + f.BIMID + "&files=001001", "BIMF002"));
                JObject joItem = (JObject)JArray.Parse(joAll["message"].ToString())[0];
                // Pictures go under ImagePath + BIMID + "/". The folder is created first because
                // SavePicture writes into it without creating it, and CreateDirectory does nothing
                // if the folder already exists.
                string strFolder = SystemInfo.Instance.ImagePath + f.BIMID + "/";
                Directory.CreateDirectory(strFolder);

                f.PathCoverImage = SavePicture(f, joItem["coverImage"].ToString(), strFolder, "coverImage");
                // The family's own lists are emptied and refilled on every refresh, so opening a
                // family twice does not collect duplicates.
                f.ThumbImage.Clear();
                f.MiddleImage.Clear();
                f.TagName.Clear();
                f.Attributes.Clear();
                // nAlbumCount prefixes the file names so each album entry keeps its own files. For
                // example, the second entry (count 1) is saved as 1thumbImage.jpeg and
                // 1middleImage.jpeg.
                int nAlbumCount = 0;
                foreach (JObject joAlbum in (JArray)joItem["album"])
                {
                    f.ThumbImage.Add(SavePicture(f, joAlbum["thumbImage"].ToString(), strFolder, nAlbumCount + "thumbImage"));
                    // 属性图没有中图，其路径不存在，界面因此显示属性表
                    f.MiddleImage.Add(SavePicture(f, joAlbum["middleImage"].ToString(), strFolder, nAlbumCount + "middleImage"));
                    // ThumbImage, MiddleImage and TagName grow together, so index i in each list
                    // belongs to the same album entry.
                    f.TagName.Add(joAlbum["tagName"].ToString());
                    nAlbumCount++;
                }
                // Each attribute becomes a KeyValue with its title as the key and its note as the
                // value.
                foreach (JObject joAttribute in (JArray)joItem["attributes"])
                {
                    f.Attributes.Add(new KeyValue(joAttribute["title"].ToString(), joAttribute["note"].ToString()));
                }

                // A family opened meanwhile keeps the view.
                if (f != fCurrent)
                {
                    return;
                }
                // Reached only for the current family. The view is given f's own lists and is
                // repainted once.
                fbdUI.CoverImagePath = f.PathCoverImage;
                fbdUI.ThumbImagePathList = f.ThumbImage;
                fbdUI.MiddleImagePathList = f.MiddleImage;
                fbdUI.TagNameList = f.TagName;
                fbdUI.Attributes = f.Attributes;
                fbdUI.RefreshAll();
            }
            catch (WebException)
            {
                // Only network failures are reported. The view keeps the empty parts that
                // RefreshData set.
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Saves the base64 picture as strFolder + strName + ".jpeg", unless that file is already
        /// there and the brief list did not name it as changed. Returns the path either way.
        /// </summary>
        internal static string SavePicture(Family f, string strBase64, string strFolder, string strName)
        {
            // For example, folder "X/" and name "0thumbImage" give "X/0thumbImage.jpeg". That file
            // is rewritten when NeedUpdataPicName holds "0thumbImageId".
            string strPath = strFolder + strName + ".jpeg";
            // An empty string never writes but still returns the path, so the caller can receive a
            // path to a file that does not exist. Decoding happens only when a write is due, so
            // cached pictures cost no work.
            if (strBase64.Length > 0 && (!File.Exists(strPath) || f.NeedUpdataPicName.Contains(strName + "Id")))
            {
                using (MemoryStream ms = new MemoryStream(Convert.FromBase64String(strBase64)))
                using (Image im = Image.FromStream(ms))
                {
                    im.Save(strPath);
                }
            }
            return strPath;
        }

        /// <summary>
        /// Off the UI thread, saves the current family's resource as DownloadPath + Title + "." +
        /// ResourceType, then lets the form show the result; PathResource stays "" on failure.
        /// </summary>
        public void DownLoad(DownloadForm form)
        {
            // f is taken now, so a family opened during the download does not change which family
            // is saved.
            Family f = fCurrent;
            // Cleared before the worker starts, so the form sees "" until this download succeeds
            // rather than a path left by an earlier one.
            f.PathResource = "";
            Thread thDownload = new Thread(() =>
            {
                try
                {
                    // Sends the user's uToken and sToken with the BIMID. Without a "0000" result
                    // nothing is written.
                    JObject joAll = (JObject)JsonConvert.DeserializeObject(Http.Get(SystemInfo.Instance.RestServerURL + "bim/files.json",
                        "bimIds=" + f.BIMID + "&files=000010&uToken=" + UserCtrl.Instance.Token + "&sToken=" + UserCtrl.Instance.sToken, "BIMF002"));
                    if (joAll["result"].ToString() == "0000")
                    {
                        JObject joItem = (JObject)JArray.Parse(joAll["message"].ToString())[0];
                        f.ResourceType = joItem["resourceType"].ToString();
                        // For example, Title "Door" and ResourceType "rfa" give DownloadPath +
                        // "Door.rfa". WriteAllBytes overwrites any existing file of that name.
                        string strPath = SystemInfo.Instance.DownloadPath + f.Title + "." + f.ResourceType;
                        File.WriteAllBytes(strPath, Convert.FromBase64String(joItem["resource"].ToString()));
                        // Set only after the bytes are written, so a non-empty PathResource means
                        // the whole file is on disk.
                        f.PathResource = strPath;
                    }
                }
                catch (WebException)
                {
                    MessageBox.Show("网络超时，请先休息一下！", "提示");
                }
                catch (Exception)
                {
                }
                // Runs after success and after every caught failure, so the form always gets the
                // chance to read PathResource.
                form.RefreshAll();
            });
            thDownload.Start();
        }

        /// <summary>
        /// 同类族定制：Returns true once the server has taken the request.
        /// </summary>
        public bool Customized(string sUserName, string sContact, string sContactTime, string sDescribe)
        {
            try
            {
                // The JSON text is built by concatenation. The name and the requirement pass
                // through Http.GB2312ToUTF8 and then Http.UrlEncode. fCurrent must already be set,
                // because its BIMID is sent.
                string strSend = "{\"type\":\"customized\",\"uToken\":\"" + UserCtrl.Instance.Token + "\",\"sToken\":\"" + UserCtrl.Instance.sToken +
            "\",\"name\":\"" + Http.UrlEncode(Http.GB2312ToUTF8(sUserName)) + "\",\"contactWay\":\"" + sContact + "\",\"dateTime\":\"" + sContactTime +
            "\",\"requirement\":\"" + Http.UrlEncode(Http.GB2312ToUTF8(sDescribe)) + "\",\"bimId\":\"" + fCurrent.BIMID + "\"}";
                // Posted with Encoding.Default. Any result other than "0000" shows the server's
                // message and returns false.
                JObject joAll = (JObject)JsonConvert.DeserializeObject(Http.Post(SystemInfo.Instance.RestServerURL + "bim/assess.json", strSend, "BIMA001", System.Text.Encoding.Default));
                if (joAll["result"].ToString() != "0000")
                {
                    MessageBox.Show("提交失败(" + joAll["message"].ToString() + ")", "提示");
                    return false;
                }
                MessageBox.Show("提交成功，我们的服务人员会第一时间联系您", "提示");
                return true;
            }
            catch (System.Exception)
            {
                // Any exception, such as a null fCurrent or an unreadable answer, shows a plain
                // failure message and returns false.
                MessageBox.Show("提交失败", "提示");
                return false;
            }
        }
    }
}
