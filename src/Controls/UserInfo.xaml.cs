/*
 * Shows the user name and password entries saved in local app settings by the login control. Its
 * back button closes a hosting Popup and reopens the settings pane.
 */
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.Storage;

// “用户控件”项模板在 http://go.microsoft.com/fwlink/?LinkId=234236 上提供

namespace SyviDex.Controls
{
    /// <summary>
    /// 一个包含 Grid 的可重用用户界面，
    /// 此 Grid 用于在使用之前定义 UserControl 的内容。
    /// </summary>
    public sealed partial class UserInfo : UserControl
    {
        Windows.Storage.ApplicationDataContainer localSettings =
            Windows.Storage.ApplicationData.Current.LocalSettings;

        public UserInfo()
        {
            this.InitializeComponent();
            //初始化变量
            if (localSettings.Values["UserName"] != null && !string.IsNullOrEmpty(localSettings.Values["UserName"].ToString()))
            {
                this.txtUserName.Text = localSettings.Values["UserName"].ToString();
            }
            // Each key is copied only when it is present and non-empty, so a missing entry leaves
            // the text box unchanged.
            if (localSettings.Values["PassWord"] != null && !string.IsNullOrEmpty(localSettings.Values["PassWord"].ToString()))
            {
                // What appears here is the stored value, which the login control sets to a fixed
                // mask rather than the real password.
                this.txtPassword.Text = localSettings.Values["PassWord"].ToString();
            }
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            // The control closes only when its direct parent is exactly a Popup.
            if (this.Parent.GetType() == typeof(Windows.UI.Xaml.Controls.Primitives.Popup))
            {
                ((Popup)this.Parent).IsOpen = false;
            }
            Windows.UI.ApplicationSettings.SettingsPane.Show();
        }
    }
}
