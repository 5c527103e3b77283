using System;
using System.Text;

namespace Bramenia
{
    class EncryptUtils
    {
        /// <summary>
        /// MD5 of the string's bytes in the given encoding, as 32 lower-case hex digits.
        /// </summary>
        public static String MD5Encrypt(String str, Encoding encoding)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                StringBuilder builder = new StringBuilder();
                foreach (byte b in md5.ComputeHash(encoding.GetBytes(str)))
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
