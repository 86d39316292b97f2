/*
 * Caches images and other bytes as files in one of two local app folders, the main one or the list
 * one, and drops the list folder's files after a stored deadline passes. Every read, write and
 * delete first resolves its folder through CreateOrGetAppFolder, whose name comes from the app's
 * SoftID resource. Errors are swallowed and reported as null, false or nothing at all. The expiry
 * deadline lives in local settings: SetImageStorageTime writes it, and CheckStorageExpired
 * compares it with the current time, clears the list folder and starts a new seven-day period.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.UI.Xaml.Media.Imaging;

namespace SyviDex.Common
{
    public class StorageHelp
    {

        /// <summary>
        /// Shared by SetImageStorageTime and CheckStorageExpired, which both read and write the
        /// ImageStoreTime key in it.
        /// </summary>
        static Windows.Storage.ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;


        /// <summary>
        /// 创建app文件夹
        /// </summary>
        static async System.Threading.Tasks.Task<StorageFolder> CreateOrGetAppFolder(bool isMain)
        {
            // Both cache folders sit directly under the app's local folder: SoftID for the main
            // one, SoftID plus "_list" for the list one.
            Windows.Storage.StorageFolder storageFolder = Windows.Storage.ApplicationData.Current.LocalFolder;
            string appName = "";
            if (isMain)
            {
                appName = App.Current.Resources["SoftID"].ToString();
            }
            else
            {
                appName = App.Current.Resources["SoftID"].ToString() + "_list";
            }
            try
            {
                Windows.Storage.StorageFolder rootFolder = null;
                try
                {
                    // GetFolderAsync throws when the folder is absent, so the empty catch turns
                    // that case into null and the folder is created next.
                    rootFolder = await storageFolder.GetFolderAsync(appName);
                }
                catch
                {
                }
                if (rootFolder == null)
                {
                    try
                    {
                        // ReplaceExisting only matters if the folder appeared after the lookup
                        // failed. A null result tells every caller to give up without touching
                        // files.
                        rootFolder = await storageFolder.CreateFolderAsync(appName, CreationCollisionOption.ReplaceExisting);
                    }
                    catch
                    {
                        rootFolder = null;
                    }
                }
                return rootFolder;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 写入file
        /// </summary>
        /// <param name="isMain">主自适应还是list自适应</param>
        public async static void StorageFile(byte[] bytes, string fileName, bool isMain)
        {
            try
            {
                Windows.Storage.StorageFolder rootFolder = await CreateOrGetAppFolder(isMain);
                if (rootFolder != null)
                {
                    Windows.Storage.StorageFile file = await rootFolder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
                    await FileIO.WriteBytesAsync(file, bytes);
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// 读取图片
        /// </summary>
        /// <param name="fileName">图片名称</param>
        /// <param name="isMain">主自适应还是list自适应</param>
        public static async System.Threading.Tasks.Task<Stream> ReadStorageFileByFileName(string fileName, bool isMain)
        {
            try
            {
                Windows.Storage.StorageFolder rootFolder = await CreateOrGetAppFolder(isMain);
                if (rootFolder != null)
                {
                    Windows.Storage.StorageFile file = await rootFolder.GetFileAsync(fileName);
                    // The caller owns the returned stream and must dispose it. A missing file
                    // makes GetFileAsync throw, which ends up as null.
                    return await file.OpenStreamForReadAsync();
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 设置图片存储时间
        /// </summary>
        /// <param name="storageDays">存储时间</param>
        public static void SetImageStorageTime(double storageDays)
        {
            // Only sets a deadline when none is stored, so repeated calls keep the first one until
            // CheckStorageExpired clears it.
            if (localSettings.Values["ImageStoreTime"] == null || string.IsNullOrEmpty(localSettings.Values["ImageStoreTime"].ToString()))
            {
                // Stored as a UTC file-time long. For example, with storageDays 7 the deadline is
                // seven days from now, and CheckStorageExpired compares it against the same kind
                // of value.
                localSettings.Values["ImageStoreTime"] = DateTime.Now.AddDays(storageDays).ToFileTimeUtc();
            }
        }

        /// <summary>
        /// 写入数据流
        /// </summary>
        public async static System.Threading.Tasks.Task<bool> StorageImage(string imagename, string imageUrl, bool isMain)
        {
            try
            {
                string imageProxyUrl = "http://api.imagehost.example/utility/imageshow.ashx?ShowOrg=1&u=";

                StorageFolder rootFolder = await CreateOrGetAppFolder(isMain);

                if (rootFolder != null)
                {
                    StorageFile file = null;
                    try
                    {
                        file = await rootFolder.GetFileAsync(imagename);
                    }
                    catch
                    {
                        
                    }
                    // An already cached file is kept as is and counts as success without any
                    // download. Callers then read it back with ReadStorageImage.
                    if (file == null)
                    {
                        HttpClientHandler ch = new HttpClientHandler();
                        ch.AutomaticDecompression = System.Net.DecompressionMethods.GZip|DecompressionMethods.Deflate;
                        // The image URL is appended raw to the proxy prefix held in imageProxyUrl.
                        ch.MaxRequestContentBufferSize = int.MaxValue;
                        using (HttpClient http = new HttpClient(ch))
                        {
                            HttpResponseMessage message = await http.GetAsync(imageProxyUrl + imageUrl);
                            // An error status throws into the catch below, and the file is only
                            // created after a good response, so a failed request caches nothing.
                            message.EnsureSuccessStatusCode();
                            file = await rootFolder.CreateFileAsync(imagename, CreationCollisionOption.ReplaceExisting);
                            //创建输出流
                            using (IRandomAccessStream ras = await file.OpenAsync(FileAccessMode.ReadWrite))
                            {
                                //DataWriter 写入器
                                DataWriter writer = new DataWriter(ras.GetOutputStreamAt(0));
                                // Writing starts at position 0 of the newly created file. Without
                                // StoreAsync the buffered bytes would never reach the stream.
                                writer.WriteBytes(await message.Content.ReadAsByteArrayAsync());
                                await writer.StoreAsync();
                                // Detaching hands the stream back so that it is closed only by the
                                // using block around it.
                                writer.DetachStream();
                                await ras.FlushAsync();
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 读取图片
        /// </summary>
        /// <param name="imagename">文件名称</param>
        public static async System.Threading.Tasks.Task<Windows.UI.Xaml.Media.Imaging.BitmapImage> ReadStorageImage(string imagename, bool isMain)
        {
            try
            {
                StorageFolder rootFolder = await CreateOrGetAppFolder(isMain);
                if (rootFolder != null)
                {
                    // A missing image throws here and the method returns null, so null means
                    // either no folder or nothing cached under that name.
                    StorageFile file = await rootFolder.GetFileAsync(imagename);

                    Windows.UI.Xaml.Media.Imaging.BitmapImage bitmapImage = new Windows.UI.Xaml.Media.Imaging.BitmapImage();

                    using (var stream = await file.OpenAsync(Windows.Storage.FileAccessMode.Read))
                    {
                        bitmapImage.SetSource(stream);
                    }
                    // SetSource leaves UriSource null: a file that was read is the cached picture.
                    return bitmapImage;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> DeleteStorageFiles(bool isMain)
        {
            try
            {
                Windows.Storage.StorageFolder rootFolder = await CreateOrGetAppFolder(isMain);
                if (rootFolder != null)
                {
                    // Only the files at the top level of the folder are deleted; subfolders and
                    // the folder itself remain. An empty folder still returns true.
                    IReadOnlyList<StorageFile> files = await rootFolder.GetFilesAsync();
                    if (files.Count > 0)
                    {
                        foreach (var item in files)
                        {
                            // If one delete fails, the catch returns false, and the files already
                            // removed stay removed.
                            await item.DeleteAsync();
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        public static async void DeleteStorageFiles()
        {
            // Clears only the list folder. Being async void, it returns before the deletes finish.
            await DeleteStorageFiles(false);
        }

        /// <summary>
        /// 检查头像是否过期
        /// </summary>
        public static void CheckStorageExpired()
        {
            // The empty-string check matters because the reset below stores "". Without it, the
            // long cast would throw on that value.
            if (localSettings.Values["ImageStoreTime"] != null && !string.IsNullOrEmpty(localSettings.Values["ImageStoreTime"].ToString()))
            {
                long timeLong = (long)localSettings.Values["ImageStoreTime"];
                if (DateTime.Now.ToFileTimeUtc() > timeLong)
                {
                    // Runs without being awaited, so the new deadline is written while the list
                    // folder is still being cleared. Files in the main folder are never expired.
                    DeleteStorageFiles();
                    localSettings.Values["ImageStoreTime"] = "";
                    // Because the value was just set to "", SetImageStorageTime accepts the new
                    // deadline. For example, a check eight days after a seven-day deadline was set
                    // clears the list folder and sets the deadline to seven days from now.
                    SetImageStorageTime(7);
                }
            }
        }
    }
}
