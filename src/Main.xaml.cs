/*
 * Shows the service's tile groups on the home page. LoadState shows a data source handed in
 * through navigation, forwards a notification string to LaunchPage, or fetches the groups itself.
 * Load reports a failure in a dialog that offers a retry unless NoRetry is set, and then shows
 * whatever groups the source holds. While it is the current page it adds account commands to the
 * settings pane and registers sharing, undoing both when navigated away from.
 */
using System;
using System.Collections.Generic;
using Windows.Foundation;
using Windows.Storage;
using Windows.UI.ApplicationSettings;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Navigation;
using SyviDex.Common;
using SyviDex.Controls;
using SyviDex.DataModel;

namespace SyviDex
{
    /// <summary>
    /// 主页：服务给出的磁贴分组和菜单，设置与分享超级按钮
    /// </summary>
    public sealed partial class Main : LayoutAwarePage
    {
        public Main()
        {
            this.InitializeComponent();
        }

        protected override void LoadState(Object navigationParameter, Dictionary<String, Object> pageState)
        {
            // A source already loaded elsewhere is shown directly without fetching again.
            ZendenexDataSource source = navigationParameter as ZendenexDataSource;
            if (source != null)
            {
                Show(source);
            }
            else if (navigationParameter is string && ((string)navigationParameter).Contains("actionitem"))
            {
                // 登录有效时打开的通知：由 LaunchPage 打开对应页面
                this.Frame.Navigate(typeof(LaunchPage), navigationParameter);
            }
            else
            {
                // Any other parameter, including null, starts a fresh fetch.
                Load();
            }
        }

        /// <summary>
        /// 载入主页磁贴
        /// </summary>
        public async void Load()
        {
            progressBar.Visibility = Visibility.Visible;
            ZendenexDataSource source = new ZendenexDataSource();
            await source.ZIDListGroup();
            if (!source.IsOK)
            {
                var messageDialog = new MessageDialog(source.ReturnCode, "提示");
                if (!source.NoRetry)
                {
                    // Retry calls Load again with a new source and builds a new dialog if that
                    // attempt also fails.
                    messageDialog.Commands.Add(new UICommand("重试", command => Load()));
                }
                messageDialog.Commands.Add(new UICommand("关闭"));
                // Index 0 is Retry when it was added, otherwise Close.
                messageDialog.DefaultCommandIndex = 0;
                try
                {
                    await messageDialog.ShowAsync();
                }
                catch
                {
                }
            }
            // Runs once the dialog closes, even after a failure, so the progress bar is hidden;
            // choosing Retry starts a new Load while this call still finishes here.
            Show(source);
        }

        private void Show(ZendenexDataSource source)
        {
            // The groups are stored in the view model under the key "Groups".
            this.DefaultViewModel["Groups"] = source.AllGroups;
            progressBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 点击磁贴（轮播和翻转磁贴自己处理点击，没有 Item）
        /// </summary>
        private void ItemView_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Every clicked item is assumed to be a ZendenexDataItem; one whose Item is null is
            // ignored.
            object item = ((ZendenexDataItem)e.ClickedItem).Item;
            if (item != null)
            {
                RouteItem(item);
            }
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            // LoadState 可能已转到 LaunchPage：此时本页已离开，不再订阅
            if (this.Frame.Content != this)
            {
                return;
            }
            // Paired with the removal in OnNavigatedFrom, which also runs when this method
            // returned early; removing a handler that was never added has no effect.
            SettingsPane.GetForCurrentView().CommandsRequested += Main_CommandsRequested;
            ShareHelp.AddShare();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            SettingsPane.GetForCurrentView().CommandsRequested -= Main_CommandsRequested;
            ShareHelp.CancelShare();
        }

        // 设置超级按钮中的账户命令
        private void Main_CommandsRequested(SettingsPane sender, SettingsPaneCommandsRequestedEventArgs args)
        {
            // With no stored user name the pane lists login, change password, change user name and
            // feedback, four commands in all; with a name it lists user info and switch user in
            // place of login, five commands in all.
            object userName = ApplicationData.Current.LocalSettings.Values["UserName"];
            if (userName == null || string.IsNullOrEmpty(userName.ToString()))
            {
                AddSettingsCommand(args, "用户登录", () => new ToggleLogin());
            }
            else
            {
                AddSettingsCommand(args, "用户信息", () => new UserInfo());
                AddSettingsCommand(args, "切换用户", () => new ToggleLogin());
            }
            AddSettingsCommand(args, "修改密码", () => new EditPassword());
            AddSettingsCommand(args, "修改用户名", () => new EditUserName());
            AddSettingsCommand(args, "意见反馈", () => new FeedBackControl());
        }

        /// <summary>
        /// 命令打开的控件放在窗口右侧、346 像素宽的轻量弹出框中
        /// </summary>
        private void AddSettingsCommand(SettingsPaneCommandsRequestedEventArgs args, string label, System.Func<UserControl> create)
        {
            // The label serves as both the command id and its visible text.
            args.Request.ApplicationCommands.Add(new SettingsCommand(label, label, command =>
            {
                Rect bounds = Window.Current.Bounds;
                UserControl control = create();
                control.Width = 346;
                control.Height = bounds.Height;
                Popup popup = new Popup
                {
                    IsLightDismissEnabled = true,
                    Width = 346,
                    Height = bounds.Height,
                    HorizontalOffset = bounds.Width - 346,
                    Child = control
                };
                // Light dismiss closes the popup when the user taps outside it.
                popup.IsOpen = true;
            }));
        }
    }
}
