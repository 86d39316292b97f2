/*
 * Groups lists of file extensions, a content-type lookup by extension, and a chunked copy from a
 * WinRT random-access stream into a .NET stream.
 */
using System.IO;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.Networking.BackgroundTransfer;


namespace SyviDex.Common
{
    class FileOperate
    {
        #region 属性
        /// <summary>
        /// Extensions are lowercase and include the leading dot, matching the form
        /// Path.GetExtension returns.
        /// </summary>
        public static readonly string[] Document = new string[] { ".doc", ".xls", ".ppt", ".docx", ".xlsx", ".pptx", ".pdf", ".txt", ".rtf", ".zip", ".rar" };

        public static readonly string[] Image = new string[] { ".jpg", ".png", ".bmp", ".gif", ".tif" };

        public static readonly string[] Music = new string[] { ".mp3", ".wma", ".m4a", ".aac" };
        #endregion

        #region 获取文件类型 其它函数使用
        public static string GetContentType(string fileName)
        {
            var ext = Path.GetExtension(fileName);
            return GetCommonFileContentType(ext);
        }
        private static string GetCommonFileContentType(string fileExt)
        {
            // Matching is exact and case-sensitive, so "photo.jpeg" gives "image/jpeg", while
            // ".JPG" or ".tif" falls to "application/octet-stream".
            switch (fileExt)
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".gif":
                    return "image/gif";
                case ".bmp":
                    return "image/bmp";
                case ".png":
                    return "image/png";
                default:
                    return "application/octet-stream";
            }
        }
        #endregion

        #region 文件写入 公用函数
        public static void WriteTo(Stream stream, IRandomAccessStream randomAccessStream)
        {
            var buf = new byte[512];
            var bytesRead = 0;
            // A null source writes nothing; reading starts at the source's current position.
            if (randomAccessStream == null) return;

            // Copies in blocks of up to 512 bytes until Read returns 0; the target stream is
            // neither flushed nor closed here.
            while ((bytesRead = randomAccessStream.AsStreamForRead().Read(buf, 0, buf.Length)) > 0)
            {
                stream.Write(buf, 0, bytesRead);
            }
        }
        #endregion
    } 
}
