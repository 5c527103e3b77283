/*
 * Sends POST and GET requests to the REST server. Each request carries the same set of headers: a
 * fixed request code, a timestamp, an MD5 digest of a fixed prefix plus that timestamp, and the
 * caller's service code. Also provides a byte-wise URL encoder and a text conversion helper.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


namespace Bramenia
{
    class Http
    {

        /// <summary>
        /// Network and HTTP failures surface as exceptions such as WebException, which callers like
        /// CategoryCtrl.RefreshData catch.
        /// </summary>
        public static string Post(string Url, string postDataStr, string serviceCode ,Encoding encoding)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.Headers.Add("reqCode", "revit");
            string strTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // The digest and reqTime use the same strTime, so both headers carry one timestamp.
            request.Headers.Add("reqPwd", EncryptUtils.MD5Encrypt("REQ_PASSWORD_PLACEHOLDER"+strTime, Encoding.Default));
            request.Headers.Add("reqTime", strTime);
            request.Headers.Add("serviceCode", serviceCode);
            request.ContentType = "application/json; charset=gb2312";
            // The body is written with the caller's encoding, and closing the writer ends the
            // request body before the response is requested.
            StreamWriter sw = new StreamWriter(request.GetRequestStream(), encoding);
            sw.Write(postDataStr);
            sw.Close();
            
            var result = request.GetResponse().GetResponseStream();
            // The response is always decoded as UTF-8, whatever encoding the body was sent in.
            StreamReader sr = new StreamReader(result, Encoding.UTF8);
            string sReponseString = sr.ReadToEnd();
            sr.Close();
            result.Close();
            return sReponseString;
        }
        public static string Get(string Url, string postDataStr, string serviceCode)
        {
            // A "?" is added only when postDataStr is non-empty, and the query is appended as
            // given; callers encode it first, for example with UrlEncode.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url + (postDataStr == "" ? "" : "?") + postDataStr);
            request.Method = "GET";
            request.Headers.Add("reqCode", "revit");
            string strTime = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            request.Headers.Add("reqPwd", EncryptUtils.MD5Encrypt("REQ_PASSWORD_PLACEHOLDER" + strTime, Encoding.Default));
            request.Headers.Add("reqTime", strTime);
            request.Headers.Add("serviceCode", serviceCode);
            var result = request.GetResponse().GetResponseStream();
            StreamReader sr = new StreamReader(result, Encoding.GetEncoding("utf-8"));
            string sReponseString = sr.ReadToEnd();
            sr.Close();
            result.Close();
            return sReponseString;
        }

        /// <summary>
        /// Every UTF-8 byte is escaped as %xx in lowercase hex, including plain letters, so "é"
        /// becomes "%c3%a9" and "ab" becomes "%61%62".
        /// </summary>
        public static string UrlEncode(string str)
        {
            StringBuilder builder = new StringBuilder();
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < bytes.Length; i++)
            {
                builder.Append("%" + bytes[i].ToString("x2"));
            }
            return builder.ToString();
        }

        public static string GB2312ToUTF8(string strGB2312)
        {
            // The text goes through the system default code page first, so characters that code
            // page can't represent are replaced before the UTF-8 step.
            byte[] srcBytes = Encoding.Default.GetBytes(strGB2312);
            byte[] targetBytes = Encoding.Convert(Encoding.Default, Encoding.UTF8, srcBytes);
            return Encoding.UTF8.GetString(targetBytes);
        }

    }
}
