/*
 * Settings-pane panel that changes the signed-in user's password. Submitting checks the three
 * password boxes in a fixed order, shows the first problem under its field and stops. If all
 * checks pass, it locks the button behind a spinner, awaits the data source's password-edit call
 * and clears the fields when the call succeeds. The back button closes the hosting popup, when
 * there is one, and reopens the settings pane.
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
    public sealed partial class EditPassword : UserControl
    {
        public EditPassword()
        {
            this.InitializeComponent();
        }

        void backButton_Click(object sender, RoutedEventArgs e)
        {
            // The popup is closed only when the direct parent is exactly of type Popup; with any
            // other parent the settings pane is still shown.
            if (this.Parent.GetType() == typeof(Popup))
                ((Popup)this.Parent).IsOpen = false;
            Windows.UI.ApplicationSettings.SettingsPane.Show();
        }

        async void btnSubmit_Click(object sender, RoutedEventArgs e)
        {
            // Old messages are cleared first, so only errors from this attempt are shown.
            this.oldPswErrorInfo.Text = "";
            this.newPswErrorInfo.Text = "";
            this.errorInfo.Text = "";
            // All three entries are trimmed, so surrounding spaces are ignored and an entry of
            // only spaces counts as empty.
            var oldPwd = this.txtPassword.Password.Trim();
            var newPassword = this.txtNewPassword.Password.Trim();
            var rePassword = this.txtConfirmPassword.Password.Trim();
            if (string.IsNullOrEmpty(oldPwd))
            {
                this.oldPswErrorInfo.Text = "原密码不能为空";
                return;
            }
             if (string.IsNullOrEmpty(newPassword))
            {
                this.newPswErrorInfo.Text = "新密码不能为空";
                return;
            }
            // Compares the trimmed values exactly. This check runs only after both required fields
            // pass, so at most one error is shown.
            if (!string.Equals(newPassword, rePassword))
            {
                this.errorInfo.Text = "确认密码跟新密码不一致";
                return;
            }

            // Disabling the button keeps a second submit from starting while the request is
            // pending.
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

            var result = await zendenexDataSource.UserPswEdit(oldPwd, newPassword);
            // Only a non-null result whose StatusInfo.Status equals 1 counts as success. Any other
            // result leaves the typed values in place for another try.
            if (result != null && result.StatusInfo != null && result.StatusInfo.Status == 1)
            {               
                    Windows.Storage.ApplicationDataContainer localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
                    // A fixed masked value is stored under "PassWord" in place of the real new
                    // password.
                    localSettings.Values["PassWord"] = "* * * * * *";
                    this.txtPassword.Password = "";
                    this.txtNewPassword.Password = "";
                    this.txtConfirmPassword.Password = "";
            }
            // A message is shown whether the call succeeded or not. It is the data source's
            // ReturnCode, or a generic failure text when that is null.
            this.txtResult.Text = zendenexDataSource.ReturnCode ?? "操作失败";
            this.btnSubmit.IsEnabled = true;
            this.btnSubmit.Content = "确认更改";

        }
    }
}
