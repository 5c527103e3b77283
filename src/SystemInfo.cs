/*
 * Holds the plug-in's settings and session data in one object created at first use. Its
 * constructor loads paths, the server URL and user settings from config.ini next to the assembly,
 * fills in defaults for missing values, and looks up the machine's IP. Setters for persisted
 * settings save to the INI at once; StartTime and EndTime stay in memory for the shutdown report.
 */
using System;
using System.Reflection;

namespace Bramenia
{
    class SystemInfo
    {
        #region 成员变量
        private String strIniPath;
        private String strWorkPath;
        private String strImagePath;
        private String strDownloadPath;
        private String strRestServerURL;
        private String strImageResourcePath;
        private String strExpandCategory;
        private String strUserName;
        private String strIP;
        private String strStartTime;
        private String strEndTime;
        private String strChannel;
        #endregion
        /// <summary>
        /// Read-only; it comes only from the INI, or the default label, at load time.
        /// </summary>
        public String Channel
        {
            get
            {
                return strChannel;
            }
        }
        public String EndTime
        {
            get
            {
                return strEndTime;
            }
            set
            {
                strEndTime = value;
            }
        }
        /// <summary>
        /// Empty until a command sets it; Application.OnShutdown reads it together with EndTime.
        /// </summary>
        public String StartTime
        {
            get
            {
                return strStartTime;
            }
            set
            {
                strStartTime = value;
            }
        }
        /// <summary>
        /// Found once in LoadData and never refreshed.
        /// </summary>
        public String IP
        {
            get
            {
                return strIP;
            }
        }

        public String UserName
        {
            get
            {
                return strUserName;
            }
            set
            {
                strUserName = value;
                IniFile.WriteIniData("Settings", "UserName", value, strIniPath);
            }
        }

        public String WorkPath
        {
            get
            {
                return strWorkPath;
            }
            set
            {
                strWorkPath = value;
            }
        }
        public String ImagePath
        {
            get
            {
                return strImagePath;
            }
            set
            {
                strImagePath = value;
                // Adds a trailing backslash, then turns every backslash into a slash. "C:\img" and
                // "C:/img" both become "C:/img/", while "" stays "" because LastIndexOf gives -1,
                // which equals Length-1.
                if (strImagePath.LastIndexOf('\\') != strImagePath.Length - 1)
                {
                    strImagePath += "\\";
                }
                strImagePath = strImagePath.Replace("\\", "/");
                IniFile.WriteIniData("Settings", "ImagePath", strImagePath, strIniPath);
            }
        }
        public String DownloadPath
        {
            get
            {
                return strDownloadPath;
            }
            set
            {
                strDownloadPath = value;
                // The same rules as ImagePath: the stored value always ends in "/" and uses
                // forward slashes, and an empty value stays empty.
                if (strDownloadPath.LastIndexOf('\\') != strDownloadPath.Length - 1)
                {
                    strDownloadPath += "\\";
                }
                strDownloadPath = strDownloadPath.Replace("\\", "/");
                IniFile.WriteIniData("Settings", "DownloadPath", strDownloadPath, strIniPath);
            }
        }
        public String RestServerURL
        {
            get
            {
                return strRestServerURL;
            }
            set
            {
                strRestServerURL = value;
                // Adds a trailing "/", so callers can append relative paths like
                // "bim/categorys.json" directly.
                if (strRestServerURL.LastIndexOf('/') != strRestServerURL.Length - 1)
                {
                    strRestServerURL += "/";
                }
                strRestServerURL = strRestServerURL.Replace("\\", "/");
                IniFile.WriteIniData("Settings", "RestServer", value, strIniPath);
            }
        }
        public String ImageResourcePath
        {
            get
            {
                return strImageResourcePath;
            }
        }
        public String ExpandCategory
        {
            get
            {
                return strExpandCategory;
            }

            set
            {
                strExpandCategory = value;
                IniFile.WriteIniData("Settings", "ExpandCategory", value, strIniPath);
            }
        }
        /// <summary>
        /// Created when the type is first used, so that first use reads config.ini, may create
        /// folders and makes a web request.
        /// </summary>
        private volatile static SystemInfo _instance = new SystemInfo();
        private SystemInfo()
        {
            LoadData();
        }

        public static SystemInfo Instance
        {
            get
            {
                return _instance;
            }
        }

        public void LoadData()
        {
            // For a location such as "C:/a/2015/Bramenia.dll", strWorkPath becomes "C:/a/2015/",
            // keeping the trailing slash, and the INI path becomes "C:/a/2015/config.ini".
            string Path = Assembly.GetExecutingAssembly().Location.Replace("\\", "/");
            int Index = Path.LastIndexOf('/');
            strWorkPath = Path.Remove(Index + 1);
            strWorkPath = strWorkPath.Replace("\\", "/");
            strIniPath = strWorkPath + "config.ini";
            strDownloadPath = IniFile.ReadIniData("Settings", "DownloadPath", "", strIniPath);

            // A missing value gets a default folder under the work path, which is created if
            // needed. Because WriteIniData does nothing when config.ini is missing, such defaults
            // are saved only when the file already exists.
            if (strDownloadPath.Length <= 0)
            {
                strDownloadPath = strWorkPath + "Download/";
                if (!System.IO.Directory.Exists(strDownloadPath))
                {
                    System.IO.Directory.CreateDirectory(strDownloadPath);
                }
                IniFile.WriteIniData("Settings", "DownloadPath", strDownloadPath, strIniPath);
            }
            strImagePath = IniFile.ReadIniData("Settings", "ImagePath", "", strIniPath);
            if (strImagePath.Length <= 0)
            {
                strImagePath = strWorkPath + "Download/Image/";
                if (!System.IO.Directory.Exists(strImagePath))
                {
                    System.IO.Directory.CreateDirectory(strImagePath);
                }
                IniFile.WriteIniData("Settings", "ImagePath", strImagePath, strIniPath);
            }
            
            // An empty value falls back to a default server URL, which is stored with a trailing
            // slash and saved like the other defaults.
            strRestServerURL = IniFile.ReadIniData("Settings", "RestServer", "", strIniPath);
            if (strRestServerURL.Length <= 0)
            {
                strRestServerURL = "http://203.0.113.10:8085/1.0/restserver/";
                IniFile.WriteIniData("Settings", "RestServer", strRestServerURL, strIniPath);
            }
            strChannel = IniFile.ReadIniData("Settings", "Channel", "", strIniPath);
            if (strChannel.Length <= 0)
            {
                // This default is not written back, so the INI stays without a Channel key.
                strChannel = "Unknow Channel";
            }

            // Removes the version folder and DLL name, so "C:/a/2015/Bramenia.dll" gives "C:/a/"
            // and images are looked for in "C:/a/Image/".
            String strRootPath = Path.Replace("2014/Bramenia.dll", "");
            strRootPath = strRootPath.Replace("2015/Bramenia.dll", "");
            strRootPath = strRootPath.Replace("2016/Bramenia.dll", "");
            strRootPath = strRootPath.Replace("\\", "/");
            strImageResourcePath = strRootPath + "Image/";
            //获取展开分类
            strExpandCategory = IniFile.ReadIniData("Settings", "ExpandCategory", "", strIniPath);

            //获取用户名
            strUserName = IniFile.ReadIniData("Settings", "UserName", "", strIniPath);

            //获取用户IP
            try
            {
                // Reads the public IP from an external web page by finding the marker text and
                // taking everything up to the next "]".
                using (System.Net.WebResponse r = System.Net.WebRequest.Create("http://www.ip138.com/ips138.asp").GetResponse())
                {
                    System.IO.Stream s = r.GetResponseStream();
                    System.IO.StreamReader sr = new System.IO.StreamReader(s, System.Text.Encoding.Default);
                    String strAllText = sr.ReadToEnd();
                    int indexStart = strAllText.IndexOf("您的IP地址是：[") + 9;
                    // If the marker is missing, IndexOf gives -1 and indexStart is 8, so this
                    // throw sends control to the DNS fallback.
                    if (indexStart < 9) throw new FormatException("no IP in the page");
                    int indexEnd = strAllText.IndexOf("]", indexStart);
                    strIP = strAllText.Substring(indexStart, indexEnd - indexStart);
                    sr.Close();
                    s.Close();
                }
            }
            catch (System.Exception ex)
            {
                // The fallback uses the local host's addresses: the second one when there are
                // several, otherwise the first.
                if (System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList.Length > 1)
                {
                    strIP = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList[1].ToString();
                }
                else
                {
                    strIP = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName()).AddressList[0].ToString();
                }
            }
            
        }

    }
}
