/*
 * Reads and writes keys in an INI file through the Windows profile-string functions from kernel32.
 * Both methods first check that the file exists and leave a missing file alone.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace Bramenia
{
    class IniFile
    {
        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(String section, String key, String val, String filePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(String section, String key, String def, StringBuilder retVal, Int32 size, String filePath);
        /// <summary>
        /// 读ini文件
        /// </summary>
        /// <param name="Section">项目名</param>
        /// <param name="Key">键名</param>
        /// <param name="NoText">失败内容</param>
        /// <param name="iniFilePath">文件路径</param>
        /// <returns></returns>
        public static String ReadIniData(String Section, String Key, String NoText, String iniFilePath)
        {
            // If the file is missing, the method returns String.Empty, not NoText; NoText is the
            // fallback only when the file exists but has no such key.
            if (File.Exists(iniFilePath))
            {
                // The 1024-character buffer includes the terminating null, so longer values come
                // back cut short.
                StringBuilder temp = new StringBuilder(1024);
                GetPrivateProfileString(Section, Key, NoText, temp, 1024, iniFilePath);
                return temp.ToString();
            }
            else
            {
                return String.Empty;
            }
        }
        /// <summary>
        /// 写ini文件
        /// </summary>
        public static Boolean WriteIniData(String Section, String Key, String Value, String iniFilePath)
        {
            // Never creates the file: if it is missing the method returns false without writing.
            if (File.Exists(iniFilePath))
            {
                int nResult = WritePrivateProfileString(Section, Key, Value, iniFilePath);
                // WritePrivateProfileString returns zero on failure, which becomes false here.
                if (nResult == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
