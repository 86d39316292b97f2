/*
 * Sets up the app window for normal launches, search activations and "actionitem" protocol links,
 * and picks the start page for each. A normal launch that is not resuming a running app builds a
 * new frame, registers it under "AppFrame", restores saved state after termination and runs
 * storage housekeeping. It then opens Main if a stored login string and an unexpired push time
 * exist, and LaunchPage otherwise. A protocol link carrying JSON is read as an ActionItem and
 * handed to ActionHandle, whose DoneHandle callback navigates the window's frame.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Media;
using SyviDex.DataModel;
using SyviDex.ZendenexPages;

namespace SyviDex
{
    /// <summary>
    /// Proporciona un comportamiento específico de la aplicación para complementar la clase Application predeterminada.
    /// </summary>
    public sealed partial class App : Application
    {
        public static StorageFile _StorageFile { get; set; }


        /// <summary>
        /// Built once in the constructor from the AppTileBGColor resource and shared as a static
        /// value.
        /// </summary>
        public static SolidColorBrush ListBGSolidColorBrush { get; set; }


        /// <summary>
        /// 初始化單一應用程式物件。這是執行的撰寫程式碼之第一行，
        /// 而且在邏輯上等同於 main() 或 WinMain()。
        /// </summary>
        public App()
        {
            this.InitializeComponent();
            // This must come after InitializeComponent, which loads the App.xaml resources; the
            // lookup would fail before it.
            ListBGSolidColorBrush = new SolidColorBrush((Windows.UI.Color)this.Resources["AppTileBGColor"]);

            this.Suspending += OnSuspending;
        }

        /// <summary>
        /// 在使用者啟動應用程式時叫用。
        /// </summary>
        /// <param name="args">要求啟動詳細資訊。</param>
        protected async override void OnLaunched(LaunchActivatedEventArgs args)
        {
            // If the app is already running, the window keeps its current content and is only
            // brought forward.
            if (args.PreviousExecutionState == ApplicationExecutionState.Running)
            {
                Window.Current.Activate();
                return;
            }
            Frame frame = new Frame();
            Common.SuspensionManager.RegisterFrame(frame, "AppFrame");
            // RestoreAsync is awaited only after a termination, and any error from it is
            // swallowed, so the launch continues with an empty frame.
            if (args.PreviousExecutionState == ApplicationExecutionState.Terminated)
            {

                try
                {
                    await Common.SuspensionManager.RestoreAsync();
                }
                catch
                {
                }
            }
            Common.StorageHelp.CheckStorageExpired();
            // The value 7 is passed as given; its meaning is defined by StorageHelp.
            Common.StorageHelp.SetImageStorageTime(7);
            string arg = args.Arguments;
            if (frame.Content == null)
            {
                ApplicationDataContainer settings = ApplicationData.Current.LocalSettings;

                // Main is chosen only when loginstr is non-empty and PushExpirationTime is present
                // and at least the current UTC tick count. For example, a stored value one tick
                // below the current ticks counts as expired and leads to LaunchPage.
                if ((settings.Values["loginstr"] != null && !String.IsNullOrEmpty(settings.Values["loginstr"].ToString()) && settings.Values["PushExpirationTime"] != null) && (Convert.ToInt64(settings.Values["PushExpirationTime"]) >= DateTimeOffset.UtcNow.ToUniversalTime().Ticks))
                {
                    if (!frame.Navigate(typeof(Main), arg))
                    {
                        throw new Exception("Failed to create initial page");

                    }
                }
                else if (!frame.Navigate(typeof(LaunchPage), arg))
                {
                    throw new Exception("Failed to create initial page");
                }
            }


            // The frame is placed in the window only after navigation, so a failed navigation
            // throws before any window content is replaced.
            Window.Current.Content = frame;
            Window.Current.Activate();
        }


        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
        }

        /// <summary>
        /// 在應用程式之搜尋工作啟動時叫用。
        /// </summary>
        /// <param name="args">搜尋激發時執行緒被啟用的
        /// 其他執行緒啟動以及 SearchActivatedEventArgs。</param>
        protected override void OnSearchActivated(SearchActivatedEventArgs args)
        {
            // Search activation is handled entirely by SearchResultsPage, with the query text and
            // the previous state.
            SearchResultsPage.Activate(args.QueryText, args.PreviousExecutionState);
        }


        protected override void OnActivated(IActivatedEventArgs args)
        {
            // Only protocol activations are handled here; every other kind does nothing.
            if (args.Kind == ActivationKind.Protocol)
            {
                OnProtocolActivated((ProtocolActivatedEventArgs)args);
            }
        }

        private void OnProtocolActivated(ProtocolActivatedEventArgs args)
        {

            if (args.Uri.Scheme == "actionitem")
            {
                // Only a local path that starts with "{" is parsed as a JSON ActionItem; any other
                // path goes straight to the start-page handling below.
                if (args.Uri.LocalPath.StartsWith("{"))
                {
                    using (MemoryStream jsMs = new MemoryStream(Encoding.UTF8.GetBytes(args.Uri.LocalPath)))
                    {
                        try
                        {
                            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ActionItem));
                            ActionItem ai = serializer.ReadObject(jsMs) as ActionItem;

                            // Not awaited. On a cold start ActiveActionItem has already put its own
                            // frame in the window, so the start page below must not replace it.
                            ActiveActionItem(args, ai);
                            if (args.PreviousExecutionState != ApplicationExecutionState.Running)
                            {
                                return;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // This is reached after an action item handled while running, or for any link that was
            // not parsed as an action.
            if (args.PreviousExecutionState == ApplicationExecutionState.Running)
            {
                Window.Current.Activate();
                return;
            }
            Frame frame = new Frame();
            Common.SuspensionManager.RegisterFrame(frame, "AppFrame");
            if (frame.Content == null)
            {

                // The full URI is passed to LaunchPage as its navigation parameter.
                if (!frame.Navigate(typeof(LaunchPage), args.Uri))
                {
                    throw new Exception("Failed to create initial page");

                }

            }
            Window.Current.Content = frame;
            Window.Current.Activate();
        }

        /// <summary>
        /// Declared async void, so OnProtocolActivated continues without waiting for the action to
        /// finish.
        /// </summary>
        private async void ActiveActionItem(ProtocolActivatedEventArgs args, ActionItem ai)
        {
            // When running, no new frame is made and DoneHandle navigates whatever frame is
            // already in the window.
            if (args.PreviousExecutionState == ApplicationExecutionState.Running)
            {
                ActionHandle actionHandle = new ActionHandle();
                actionHandle.DoneHandle += actionHandle_DoneHandle;
                await actionHandle.Navigate(ai);
            }
            else
            {
                // The new frame is placed in the window at the home page first, so DoneHandle opens
                // the action's page on top of it and back leads home; an action that opens no page
                // leaves the user at the home page.
                Frame rootFrame = new Frame();
                Common.SuspensionManager.RegisterFrame(rootFrame, "AppFrame");
                Window.Current.Content = rootFrame;
                rootFrame.Navigate(typeof(Main));
                Window.Current.Activate();
                ActionHandle actionHandle = new ActionHandle();
                actionHandle.DoneHandle += actionHandle_DoneHandle;
                await actionHandle.Navigate(ai);
            }
        }

        /// <summary>
        /// Called by ActionHandle when it finishes; navigation happens only when IsNav is true and
        /// there is a page type, and assumes the window content is a Frame.
        /// </summary>
        void actionHandle_DoneHandle(Type NavType, Object OutParam, bool IsNav)
        {
            if (IsNav && NavType != null)
            {
                ((Frame)Window.Current.Content).Navigate(NavType, OutParam);
                Window.Current.Activate();
            }
        }
    }

}
