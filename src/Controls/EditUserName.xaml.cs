/*
 * Settings-pane panel that changes the user name, following the same submit flow as the password
 * editor. It checks the password first and the new name second, then locks the button behind a
 * spinner and awaits the data source's name-edit call. On success it stores the new name in local
 * settings and clears both fields. The back button closes the hosting popup, when there is one,
 * and reopens the settings pane.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

// The User Control item template is documented at http://go.microsoft.com/fwlink/?LinkID=234236

namespace SyviDex.Controls
{
    public sealed partial class EditUserName : UserControl
    {
        public EditUserName()
        {
            this.InitializeComponent();
        }

        void backButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.Parent.GetType() == typeof(Popup))
                ((Popup)this.Parent).IsOpen = false;
            Windows.UI.ApplicationSettings.SettingsPane.Show();
        }

       async void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            this.nameErrorInfo.Text ="";
            this.passwordErrorInfo.Text = "";
            // The name comes from a TextBox and the password from a PasswordBox. Both are trimmed,
            // so an entry of only spaces counts as empty.
            var userName = this.txtUserName.Text.Trim();
             var password = this.txtPassword.Password.Trim();
             // The password is checked before the name, so when both are empty only the password
             // error appears.
             if (string.IsNullOrEmpty(password))
             {
                 this.passwordErrorInfo.Text = "密码不能为空";
                 return;
             }
            if (string.IsNullOrEmpty(userName))
            {
                this.nameErrorInfo.Text = "新用户名不能为空";
                return;
            }
 
            this.btnSubmit.IsEnabled = false;
            var progress = new ProgressRing()
            {
                Width = 20,
                Height = 20,
                IsActive = true,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center

            };
            this.btnSubmit.Content = progress;
            var zendenexDataSource = new DataModel.ZendenexDataSource();

            // The arguments are passed password first, then the new name.
            var result = await zendenexDataSource.UserNameEdit(password, userName);
            if (result != null && result.StatusInfo != null && result.StatusInfo.Status == 1)
            {

                Windows.Storage.ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
                // The trimmed name is saved under "UserName", so other code reading that key sees
                // the new value.
                localSettings.Values["UserName"] = userName;
                this.txtPassword.Password = "";
                this.txtUserName.Text = "";
            }
            // Shown whether the call succeeded or not: the data source's ReturnCode, or a generic
            // failure text when that is null.
            this.txtResult.Text = zendenexDataSource.ReturnCode ?? "操作失败";
            this.btnSubmit.IsEnabled = true;
            this.btnSubmit.Content = "确认更改";
        }
    }
}
