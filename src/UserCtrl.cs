/*
 * Keeps the logged-in user's name and two session tokens, and calls the server's user endpoints.
 * User is a plain holder. UserCtrl wraps one User as a shared instance and exposes its fields,
 * which other controllers read to sign their requests. Login fills the tokens from the server's
 * answer and Logout clears the user token, while ResetPassword and Register only open pages in the
 * default browser.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;
using System.Net;
using System.Diagnostics;

namespace Bramenia
{
    internal class User
    {
        string strName = "";
        string strToken = "";
        string strsToken = "";

        public User() { }

        public string Name
        {
            get { return strName; }
            set { strName = value; }
        }
        public string Token
        {
            get { return strToken; }
            set { strToken = value; }
        }
        public string sToken
        {
            get { return strsToken; }
            set { strsToken = value; }
        }
    }
    internal class UserCtrl
    {
        /// <summary>
        /// The one User behind the instance; Login and Logout change it in place and never replace
        /// it.
        /// </summary>
        User uUser = new User();

        UserCtrl() { }
        private static volatile UserCtrl _instance = new UserCtrl();
        public static UserCtrl Instance
        {
            get
            {
                return _instance;
            }
        }

        public string Name
        {
            get { return uUser.Name; }
            set { uUser.Name = value; }
        }
        public string Token
        {
            get { return uUser.Token; }
            set { uUser.Token = value; }
        }
        public string sToken
        {
            get { return uUser.sToken; }
            set { uUser.sToken = value; }
        }

        /// <summary>
        /// Success is signalled only through Token: it is cleared on a non-"0000" result and on an
        /// answer that cannot be read.
        /// </summary>
        public void Login(string strN, string strP)
        {
            try
            {
                // The name is stored before the request, so it stays set even when login fails.
                uUser.Name = strN;
                // The password is sent as Base64 of its bytes in the system default encoding.
                byte[] bytP = System.Text.Encoding.Default.GetBytes(strP);
                // JsonConvert.ToString quotes and escapes the name, so a quote or brace stays part of it.
                string strSend = "{\"username\":" + JsonConvert.ToString(strN) + ",\"userpassword\":\"" + System.Convert.ToBase64String(bytP) + "\"}";
                JObject joRecv = (JObject)JsonConvert.DeserializeObject(Http.Post(SystemInfo.Instance.RestServerURL + "users/login.json", strSend, "USER001", System.Text.Encoding.Default));
                if (joRecv["result"].ToString() != "0000")
                {
                    uUser.Token = "";
                }
                else
                {
                    // On success, message is itself JSON text, so it is parsed again to read
                    // uToken and sSToken's pair, uToken and sToken.
                    JObject joTokenItem = JObject.Parse(joRecv["message"].ToString());
                    uUser.Token = joTokenItem["uToken"].ToString();
                    uUser.sToken = joTokenItem["sToken"].ToString();
                }
            }
            catch (WebException)
            {
                // A network failure only shows a message and leaves Token as it was, while the
                // other failures clear it.
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
            catch (System.Exception)
            {
                uUser.Token = "";
            }
        }
        public void Logout()
        {
            try
            {
                // Logout clears Token only when the server answers "0000"; sToken and Name are
                // kept in every case.
                string strSend = "{\"uToken\":\"" + uUser.Token + "\",\"sToken\":\"" + uUser.sToken + "\"}";
                JObject joRecv = (JObject)JsonConvert.DeserializeObject(Http.Post(SystemInfo.Instance.RestServerURL + "users/logout.json", strSend, "USER002", System.Text.Encoding.Default));
                if (joRecv["result"].ToString() == "0000")
                {
                    uUser.Token = "";
                }
            }
            catch (WebException)
            {
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
            catch (System.Exception)
            {
            }
        }

        public void ResetPassword()
        {
            try
            {
                 System.Diagnostics.Process.Start("http://www.portal.example/resetpwd_1");
            }
            catch (System.Exception)
            {
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
        }

        public void Register()
        {
            try
            {
                // Register adds the machine IP from SystemInfo and a source marker to the page
                // address; any failure to start the browser shows the same message as the
                // WebException handlers.
                System.Diagnostics.Process.Start("http://www.portal.example/sys/user/form-0?ip=" + SystemInfo.Instance.IP + "&source=Plugin");
            }
            catch (System.Exception)
            {
                MessageBox.Show("网络超时，请先休息一下！", "提示");
            }
        }

    }
}
