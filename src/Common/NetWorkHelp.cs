/*
 * Reports true only when the current internet profile exists and its connectivity level is full
 * internet access, not local-only or constrained access.
 */
using Windows.Networking.Connectivity;

namespace SyviDex.Common
{
    public class NetWorkHelp
    {
        /// <summary>
        /// 当前的互联网连接可以访问互联网时为 true
        /// </summary>
        public static bool IsConnectionToInternet()
        {
            ConnectionProfile profile = NetworkInformation.GetInternetConnectionProfile();
            return profile != null && profile.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess;
        }
    }
}
