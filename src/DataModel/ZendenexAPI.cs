/*
 * Builds request paths from templates, fetches JSON over HTTP and deserializes it into the reply
 * type registered for each APIType. Status fields from the reply are then copied into IsOK,
 * ReturnCode, NoRetry and Title, which callers read after the call. GetApiContent appends the
 * login string, SoftID and a nonce with "&", so each path must already end in "?" or a query
 * value. Network and parse failures return null through Fail, and every call overwrites the
 * instance's results from the previous one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.UI.Xaml;
using SyviDex.Common;

namespace SyviDex.DataModel
{
    /// <summary>
    /// 内容服务接口：请求路径、请求与应答的读取。服务地址取自应用资源 APIHost。
    /// </summary>
    public class ZendenexAPI
    {
        /// <summary>
        /// Each value selects its reply type in ReplyTypes; a value without an entry fails in
        /// ReadReply as unrecognizable data.
        /// </summary>
        public enum APIType { ZIDList, ContentList, ContentShow, UserRegLogin, APNSBind, ActionShow, ActionResult, ZActionItem, ZIDItems, Share2AIID }

        // 请求路径（相对 APIHost）；ActionParam 以 "&" 开头，原样接在后面
        public const string ZIDLIST = "/api/zidlist?";
        /// <summary>
        /// Example: string.Format(LIST, 5, 2, 0, "&amp;page=3") gives
        /// "/api/list?zid=5&amp;actionid=2&amp;sourceid=0&amp;page=3".
        /// </summary>
        public const string LIST = "/api/list?zid={0}&actionid={1}&sourceid={2}{3}";
        public const string SHOW = "/api/show?zid={0}&actionid={1}&sourceid={2}{3}&picwidth={4}&pagesize={5}";
        public const string USERLOGIN = "/api/userlogin?username={0}&password={1}";
        public const string USERPSWEDIT = "/api/userpswedit?oldpassword={0}&newpassword={1}";
        public const string USERNAMEEDIT = "/api/usernameedit?password={0}&username={1}";
        public const string USERREGAUTO = "/api/userregauto?";
        public const string APNSBIND = "/api/apnsbind?channel={0}&expiration={1}";
        public const string ACTIONSHOW = "/api/actionshow?zid={0}&actionid={1}&sourceid={2}{3}";
        public const string ACTIONRESULT = "/api/actionresult?zid={0}&actionid={1}&sourceid={2}{3}";
        public const string ZACTIONITEM = "/api/zactionitem?id={0}&ispush={1}";
        public const string ZIDITEMS = "/api/ziditems?zid={0}&ispush={1}";
        public const string SHARE2AIID = "/api/share2aiid?action={0}&title={1}";

        /// <summary>
        /// The types listed here are deserialized with DataContractJsonSerializer, so their data
        /// contracts must match the reply JSON.
        /// </summary>
        private static readonly Dictionary<APIType, Type> ReplyTypes = new Dictionary<APIType, Type>
        {
            { APIType.ZIDList, typeof(ZIDList) },
            { APIType.ContentList, typeof(ListInfo) },
            { APIType.ContentShow, typeof(ContentShow) },
            { APIType.UserRegLogin, typeof(UserRegLoginResult) },
            { APIType.APNSBind, typeof(ApiFormResult) },
            { APIType.ActionShow, typeof(ApiFormShow) },
            { APIType.ActionResult, typeof(ApiFormResult) },
            { APIType.ZActionItem, typeof(ZActionItem) },
            { APIType.ZIDItems, typeof(Item) },
            { APIType.Share2AIID, typeof(Share2AIID) },
        };

        protected bool _isOK;
        // 为 false 时，请求失败不改写 ReturnCode
        protected bool _recordError = true;

        public bool IsOK
        {
            get { return _isOK; }
        }

        public string ReturnCode { get; private set; }

        public bool NoRetry { get; private set; }

        public string Title { get; private set; }

        public async Task<object> GetApiContent(string path, APIType type)
        {
            ApplicationDataContainer settings = ApplicationData.Current.LocalSettings;
            // A missing login string is sent as an empty value; the stored value is escaped before
            // it goes into the query.
            string loginStr = settings.Values["loginstr"] == null ? "" : settings.Values["loginstr"].ToString();
            // 随机数使每次请求的地址不同，不会取到 HTTP 缓存
            string url = Application.Current.Resources["APIHost"] + path + "&LoginStr=" + Uri.EscapeDataString(loginStr)
                + "&SoftID=" + Application.Current.Resources["SoftID"] + "&Nonce=" + Func.GenerateRndNonce();
            string json;
            try
            {
                HttpClientHandler handler = new HttpClientHandler();
                // Lets gzip- or deflate-compressed replies be read as plain text.
                handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                using (HttpClient http = new HttpClient(handler))
                {
                    // GetStringAsync also throws on an unsuccessful HTTP status, so server errors
                    // end up with the same network message.
                    json = await http.GetStringAsync(url);
                }
            }
            catch (Exception)
            {
                Fail("网络连接失败，请检查网络后重试");
                return null;
            }
            return ReadReply(json, type);
        }

        /// <summary>
        /// 读取应答：Status 1 为成功（Item 只要有应答即可），ReturnCode、NoRetry、Title 取自应答
        /// </summary>
        internal object ReadReply(string json, APIType type)
        {
            object reply = null;
            try
            {
                // A null reply becomes an empty stream, which fails to parse and ends as
                // unrecognizable data.
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json ?? "")))
                {
                    // A missing ReplyTypes entry throws here too and is caught like a parse error.
                    reply = new DataContractJsonSerializer(ReplyTypes[type]).ReadObject(ms);
                }
            }
            catch (Exception)
            {
            }
            if (reply == null)
            {
                Fail("服务器返回的数据无法识别");
                return null;
            }
            // Share2AIID replies keep their status under "Status", all others under "StatusInfo";
            // both are found by reflection on the reply's runtime type.
            var statusProperty = reply.GetType().GetProperty(type == APIType.Share2AIID ? "Status" : "StatusInfo");
            StatusInfo status = statusProperty == null ? null : statusProperty.GetValue(reply) as StatusInfo;
            var titleProperty = reply.GetType().GetProperty("Title");
            // Title is read for every parsed reply, failed or not, and becomes null when the type
            // has no string Title.
            Title = titleProperty == null ? null : titleProperty.GetValue(reply) as string;
            if (statusProperty == null)
            {
                // Reply types without a status property count as successful as soon as they parse.
                _isOK = true;
            }
            else if (status == null)
            {
                // The reply is still returned after this failure, so callers must check IsOK and
                // not only test for null.
                Fail("服务器返回的数据不完整");
            }
            else
            {
                // Only Status 1 means success; any other value, e.g. 0, fails while keeping the
                // server's ReturnCode and NoRetry.
                _isOK = status.Status == 1;
                ReturnCode = status.ReturnCode;
                NoRetry = status.NoRetry;
            }
            return reply;
        }

        private void Fail(string reason)
        {
            _isOK = false;
            // With _recordError false, ReturnCode and NoRetry keep whatever an earlier call left
            // in them.
            if (_recordError)
            {
                ReturnCode = reason;
                // A local failure is always offered a retry.
                NoRetry = false;
            }
        }
    }
}
