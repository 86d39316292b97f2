/*
 * Code-behind for a user control that sends trimmed, non-blank feedback text to the data source as
 * an API action and shows the returned code. The back button closes a hosting popup and reopens
 * the settings pane. While a submit is awaited, the submit button shows a shared progress ring in
 * place of its caption.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.ApplicationSettings;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using SyviDex.Common;
using SyviDex.DataModel;
// The User Control item template is documented at http://go.microsoft.com/fwlink/?LinkId=234236

namespace SyviDex.Controls
{
    public sealed partial class FeedBackControl : UserControl
    {
        /// <summary>
        /// One ring is created per control and reused as the button content on every submit.
        /// </summary>
        private ProgressRing _ring = new ProgressRing() { IsActive = true };

        public FeedBackControl()
        {
            this.InitializeComponent();
        }

        private void backButton_Click(object sender, RoutedEventArgs e)
        {
            // Only a Popup parent is closed; for any other parent the settings pane still opens.
            if (this.Parent.GetType() == typeof(Popup))
                ((Popup)this.Parent).IsOpen = false;
            SettingsPane.Show();
        }

        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.txtFeed.Text.Trim())){
                this.txtTip.Text = string.Empty;
                // Disabling blocks a second submit while the request is awaited. The button gets
                // its caption back and is re-enabled once the request has ended, failed or not.
                object caption = this.btnSubmit.Content;
                this.btnSubmit.IsEnabled = false;
                this.btnSubmit.Content = this._ring;
                
                try
                {
                    ActionItem item = new ActionItem();
                    item.ActionType = ActionItem.ActionTypes.APISkip;
                    item.ActionID = 700; //意见反馈
                    item.DefaultAction = true;
                    item.SourceID = "3";
                    // Escaping keeps characters like & or = from splitting the parameter string,
                    // e.g. "a b&c" becomes "&PARAM01=a%20b%26c".
                    item.ActionParam = "&PARAM01=" + Uri.EscapeDataString(this.txtFeed.Text.Trim());
                  
                    var datas = new ZendenexDataSource();
                    var status = await datas.ApiActionResult(item);
                    // A null result falls back to the return code held by this same data source
                    // instance, the one that ran the call.
                    if (status != null)
                    {
                        this.txtResult.Text = status.ReturnCode;
                    }
                    else
                    {
                        this.txtResult.Text = datas.ReturnCode;
                    }
                }
                catch
                {
                    this.txtResult.Text = "提交失败，请重试";
                }
                this.btnSubmit.Content = caption;
                this.btnSubmit.IsEnabled = true;
            }
            else
                this.txtTip.Text = "意见或问题不能为空";
        }
    }
}
