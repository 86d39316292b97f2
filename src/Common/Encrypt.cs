/*
 * Wraps Base64 text encoding and MD5 hex hashing, using UTF-8 unless a caller passes another
 * encoding. The Base64 helpers catch their errors and return a fallback string instead of
 * throwing.
 */
using System;
using System.Text;
using System.Linq;
using System.Security.Cryptography;

namespace SyviDex.Common
{
    public class Encrypt
    {
        /// <summary>
        /// Base64加密字符
        /// </summary>
        /// <param name="code">明文</param>
        /// <returns></returns>
        public static string EncodeBase64(string code)
        {

            try
            {
                string encode = "";
                // The text is UTF-8 encoded first, so "abc" becomes "YWJj"; if this throws, as it
                // does for null input, the outer catch returns "".
                byte[] bytes = Encoding.UTF8.GetBytes(code);
                try
                {
                    encode = Convert.ToBase64String(bytes);
                }
                catch
                {
                    encode = code;
                }
                return encode;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Base64加密字符
        /// </summary>
        /// <param name="code">字节数组</param>
        /// <returns></returns>
        public static string EncodeBase64(byte[] code)
        {
            try
            {
                string encode = "";
                try
                {
                    // Any failure gives an empty string, so this overload never returns null.
                    encode = Convert.ToBase64String(code);
                }
                catch
                {
                    encode = string.Empty;
                }
                return encode;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Base64解密密文
        /// </summary>
        /// <param name="code">密文</param>
        /// <returns></returns>
        public static string DecodeBase64(string code)
        {
            string decode = "";
            try
            {
                byte[] bytes = Convert.FromBase64String(code);
                // Decoding "YWJj" gives "abc".
                decode = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
            }
            catch (FormatException)
            {
                // Input that is not valid Base64 comes back unchanged, so plain text passed
                // through here is returned as it is.
                decode = code;
            }
            return decode;
        }

        /// <summary>
        /// 获取MD5加密的字符串
        /// </summary>
        /// <param name="value">待加密的字符串</param>
        /// <returns></returns>
        public static string MD5(string value)
        {
            return MD5(value, Encoding.UTF8);
        }

        /// <summary>
        /// The encoding decides which bytes are hashed, so non-ASCII text hashes differently under
        /// UTF-8 and under other encodings.
        /// </summary>
        public static string MD5(string value, Encoding encoding)
        {
            // Null or empty input returns "" rather than the hash of an empty string.
            if (string.IsNullOrEmpty(value))
                return "";

            MD5CryptoServiceProvider CalcMD5 = new MD5CryptoServiceProvider();
            byte[] data = CalcMD5.ComputeHash(encoding.GetBytes(value));
            CalcMD5.Clear();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // "x2" writes each byte as two lowercase hex digits, so the 16-byte digest becomes
                // a 32-character string.
                sb.Append(data[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
