/*
 * Keeps the state of one family-file upload and sends evaluation requests for it to the REST
 * server, through one shared instance. UploadFamily posts the file at UploadFilePath together with
 * PropertyInJson and the tokens held by UserCtrl. On a "0000" result it stores the server's
 * message as the unique id. MachineEvaluation and ArtificialEvaluation then post to the same
 * assess endpoint, each passing that id as bimFileId and told apart only by the type field, so
 * they need a successful upload first or they send an empty id. The UI property is only stored and
 * returned in this file.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;

namespace Bramenia
{
    internal class FamilyEvaluationCtrl
    {
        FamilyValueEvaluationUI fveUI;
        bool bIsFileUploaded = false;
        string strUploadFilePath = "";
        string strPropertyInJson = "";
        string strUniqueId = "";

        FamilyEvaluationCtrl() { }
        /// <summary>
        /// Created once when the type initializes; the constructor has no access modifier and so is
        /// private, which leaves this as the only instance, and all callers share the upload path,
        /// id and flag.
        /// </summary>
        static volatile FamilyEvaluationCtrl _instance = new FamilyEvaluationCtrl();
        public static FamilyEvaluationCtrl Instance
        {
            get
            {
                return _instance;
            }
        }
        public string UniqueID
        {
            get { return strUniqueId; }
            set { strUniqueId = value; }
        }
        public FamilyValueEvaluationUI UI
        {
            get { return fveUI; }
            set { fveUI = value; }
        }
        public bool IsFileUploaded
        {
            get { return bIsFileUploaded; }
            set { bIsFileUploaded = value; }
        }
        public string UploadFilePath
        {
            get { return strUploadFilePath; }
            set { strUploadFilePath = value; }
        }
        public string PropertyInJson
        {
            get { return strPropertyInJson; }
            set { strPropertyInJson = value; }
        }

        public void UploadFamily()
        {
            try
            {
                // Until this upload is accepted, no file counts as uploaded.
                bIsFileUploaded = false;
                strUniqueId = "";
                // The whole file is read into one array sized from FileInfo.Length, so its length
                // must fit in an int; a missing file throws into the general catch, which shows
                // the exception's message.
                System.IO.FileInfo fFile = new System.IO.FileInfo(UploadFilePath);
                long nFileLen = fFile.Length;
                System.IO.FileStream fStream = new System.IO.FileStream(UploadFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                byte[] bFileBytes = new byte[nFileLen];
                fStream.Read(bFileBytes, 0, (int)nFileLen);
                string strBase64File = Convert.ToBase64String(bFileBytes);
                fStream.Close();

                // The JSON is built by string concatenation: the Base64 text and both tokens go in
                // as they are, while the property JSON is passed through Http.GB2312ToUTF8 and
                // then Http.UrlEncode.
                string strSend = "{\"file\":\"" + strBase64File + "\",\"uToken\":\"" + UserCtrl.Instance.Token
                    + "\",\"sToken\":\"" + UserCtrl.Instance.sToken + "\",\"attrFile\":\"" + Http.UrlEncode(Http.GB2312ToUTF8(strPropertyInJson)) + "\"}";
                JObject joAll = (JObject)JsonConvert.DeserializeObject(Http.Post(SystemInfo.Instance.RestServerURL + "bim/files.json", strSend, "BIMF001", System.Text.Encoding.Default));
                // Any result other than "0000" leaves the flag false and the id empty with no
                // message shown; only exceptions reach the user.
                if (joAll["result"].ToString() == "0000")
                {
                    // The returned message becomes the file id that both evaluation calls send as
                    // bimFileId.
                    bIsFileUploaded = true;
                    strUniqueId = joAll["message"].ToString();
                }
            }
            catch (WebException)
            {
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message, "提示");
            }
        }
        public string MachineEvaluation()
        {
            try
            {
                // Sends the id from the last upload; if UploadFamily failed or never ran,
                // bimFileId is empty.
                string strSend = "{\"type\":\"machine\",\"uToken\":\"" + UserCtrl.Instance.Token 
                    + "\",\"sToken\":\"" + UserCtrl.Instance.sToken + "\",\"bimFileId\":\"" + strUniqueId + "\"}";
                JObject joAll = (JObject)JsonConvert.DeserializeObject(Http.Post(SystemInfo.Instance.RestServerURL + "bim/assess.json", strSend, "BIMA001", System.Text.Encoding.Default));
                // The assessment text comes back in message; an empty return covers both a
                // non-"0000" result and any exception, and only a WebException also shows a
                // message box.
                if (joAll["result"].ToString() == "0000")
                {
                    return joAll["message"].ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (WebException)
            {
                MessageBox.Show("网络超时，请先休息一下！", "提示");
                return "";
            }
            catch (System.Exception)
            {
                return "";
            }
        }
        public bool ArtificialEvaluation(string sUserName, string sContact, string sContactTime, string sDescribe)
        {
            try
            {
                // Name and requirement are encoded the same way as the upload's property JSON,
                // while contact and time are inserted as given.
                string strSend = "{\"type\":\"artificial\",\"uToken\":\"" + UserCtrl.Instance.Token + "\",\"sToken\":\"" + UserCtrl.Instance.sToken +
            "\",\"name\":\"" + Http.UrlEncode(Http.GB2312ToUTF8(sUserName)) + "\",\"contactWay\":\"" + sContact + "\",\"dateTime\":\"" + sContactTime +
            "\",\"requirement\":\"" + Http.UrlEncode(Http.GB2312ToUTF8(sDescribe)) + "\",\"bimFileId\":\"" + strUniqueId + "\"}";
                JObject joAll = (JObject)JsonConvert.DeserializeObject(Http.Post(SystemInfo.Instance.RestServerURL + "bim/assess.json", strSend, "BIMA001", System.Text.Encoding.Default));
                // A rejected request shows the server's message inside the failure text and
                // returns false; every exception, network ones included, shows the shorter failure
                // text instead.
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
                MessageBox.Show("提交失败", "提示");
                return false;
            }
        }
    }
}
