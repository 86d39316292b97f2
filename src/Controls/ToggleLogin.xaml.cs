/*
 * A sign-in control that checks a user name and password through ZendenexDataSource.UserLogin and
 * records a successful sign-in in local app settings. The constructor reads the stored "UserName"
 * key to choose the page title. The submit handler validates the input, then shows a spinner while
 * the login call is awaited. On success it stores the name and LoginStr, then shows the server's
 * ReturnCode. The back handler closes a hosting Popup and reopens the settings pane.
 */
using System;
using Windows.Storage;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using SyviDex.DataModel;

// “用户控件”项模板在 http://go.microsoft.com/fwlink/?LinkId=234236 上提供

namespace SyviDex.Controls
{
    /// <summary>
    /// 一个包含 Grid 的可重用用户界面，
    /// 此 Grid 用于在使用之前定义 UserControl 的内容。
    /// </summary>
    public sealed partial class ToggleLogin : UserControl
    {
        Windows.Storage.ApplicationDataContainer localSettings =
            Windows.Storage.ApplicationData.Current.LocalSettings;
        public ToggleLogin()
        {
            this.InitializeComponent();
            // The title is set to "用户登录" only when no user name is stored; otherwise it is left
            // unchanged.
            if (localSettings.Values["UserName"] == null || string.IsNullOrEmpty(localSettings.Values["UserName"].ToString()))
            {

                this.pageTitle.Text = "用户登录";
            }
        }
        
        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            // The control closes itself only when its direct parent is exactly a Popup; in any
            // other host, only the settings pane is shown.
            if (this.Parent.GetType() == typeof(Windows.UI.Xaml.Controls.Primitives.Popup))
            {
                ((Popup)this.Parent).IsOpen = false;
            }
            Windows.UI.ApplicationSettings.SettingsPane.Show();
        }

        private async void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            string name = string.Empty;
            string password = string.Empty;
            this.nameErrorInfo.Text = "";
            this.passwordErrorInfo.Text = "";
            name = this.txtUserName.Text.Trim();
            password = this.txtPassword.Password.Trim();
            // Both values are trimmed first, so whitespace-only input counts as empty, and
            // validation stops at the first error.
            if (string.IsNullOrEmpty(name))
            {
                this.nameErrorInfo.Text = "用户名不能为空";
                return;
            }

            //密码格式验证可能放在服务器端验证
            if (string.IsNullOrEmpty(password))
            {
                this.passwordErrorInfo.Text = "密码不能为空";
                return;
            }

            // Disabling the button before the await keeps a second click from starting another
            // login while this one runs.
            this.btnSubmit.IsEnabled = false;
            this.btnSubmit.Content = new ProgressRing() { Width = 20, Height = 20, IsActive = true, HorizontalAlignment = Windows.UI.Xaml.HorizontalAlignment.Center, VerticalAlignment = Windows.UI.Xaml.VerticalAlignment.Center };
            ZendenexDataSource zds = new ZendenexDataSource();
            UserRegLoginResult result = await zds.UserLogin(name, password);
            // Success needs a non-null result and StatusInfo with Status 1; any other outcome
            // leaves the stored settings and input fields untouched.
            if (result != null && result.StatusInfo != null && result.StatusInfo.Status == 1)
            {

                localSettings.Values["UserName"] = name;
                localSettings.Values["loginstr"] = result.LoginStr;

                // A fixed mask is stored instead of the password; UserInfo reads this key back for
                // display.
                localSettings.Values["PassWord"] = "* * * * * *";
                this.txtPassword.Password = "";
                this.txtUserName.Text = "";
                Main mainPage = new Main();
                mainPage.Load();

            }
            // The message is shown on both success and failure, falling back to "操作失败" when
            // ReturnCode is null.
            this.txtResult.Text = zds.ReturnCode == null ? "操作失败" : zds.ReturnCode;

            this.btnSubmit.IsEnabled = true;
            this.btnSubmit.Content = "确认更换";

        }




    }
}
