/*
 * Keeps a static map from session keys to frames. On restore it reads each key's saved navigation
 * text from the local folder and applies it to that frame. Frames must be registered before
 * RestoreAsync runs, and frames without a saved file are left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Storage;
using Windows.UI.Xaml.Controls;

namespace SyviDex.Common
{
    /// <summary>
    /// 登记应用的 Frame，并从本地文件夹恢复它们的导航状态（文件名为登记的键加 ".nav"）
    /// </summary>
    internal sealed class SuspensionManager
    {
        private static readonly Dictionary<String, Frame> _registeredFrames = new Dictionary<String, Frame>();

        public static void RegisterFrame(Frame frame, String sessionStateKey)
        {
            // Registering the same key again replaces the frame stored earlier under it.
            _registeredFrames[sessionStateKey] = frame;
        }

        public static async Task RestoreAsync()
        {
            foreach (KeyValuePair<String, Frame> registered in _registeredFrames)
            {
                IStorageItem item = await ApplicationData.Current.LocalFolder.TryGetItemAsync(registered.Key + ".nav");
                if (item is StorageFile)
                {
                    registered.Value.SetNavigationState(await FileIO.ReadTextAsync((StorageFile)item));
                }
            }
        }
    }
}
