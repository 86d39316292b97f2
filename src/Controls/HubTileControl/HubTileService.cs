/*
 * Keeps a static list of flippable tiles and one shared two-second dispatcher timer. Tiles join
 * through InitializeReference, only when not frozen, or through UnfreezeHubTile, and they leave
 * through FinalizeReference or FreezeHubTile. The timer starts on every add and stops once the
 * list is empty. Each tick picks one tile with _canFlip set at random and toggles its State.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;

namespace SyviDex.Controls.HubTileControl
{
    /// <summary>
    /// 管理已载入且未冻结的磁贴，定时翻转其中一个（Expanded 与 Flipped 之间切换）
    /// </summary>
    public static class HubTileService
    {
        private static readonly List<ImageHubTile> _tiles = new List<ImageHubTile>();
        private static readonly Random _random = new Random();
        private static DispatcherTimer _timer;

        public static void InitializeReference(ImageHubTile tile)
        {
            if (!tile.IsFrozen)
            {
                Add(tile);
            }
        }

        public static void FinalizeReference(ImageHubTile tile)
        {
            Remove(tile);
        }

        public static void FreezeHubTile(ImageHubTile tile)
        {
            Remove(tile);
        }

        public static void UnfreezeHubTile(ImageHubTile tile)
        {
            Add(tile);
        }

        private static void Add(ImageHubTile tile)
        {
            // The Contains check keeps a tile from being listed twice, so repeated unfreezing
            // doesn't raise its chance of being picked.
            if (!_tiles.Contains(tile))
            {
                _tiles.Add(tile);
            }
            if (_timer == null)
            {
                // Created once on the first add and reused after later stops.
                _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                _timer.Tick += OnTimerTick;
            }
            _timer.Start();
        }

        private static void Remove(ImageHubTile tile)
        {
            _tiles.Remove(tile);
            if (_tiles.Count == 0 && _timer != null)
            {
                _timer.Stop();
            }
        }

        private static void OnTimerTick(object sender, object e)
        {
            List<ImageHubTile> flippable = _tiles.Where(t => t._canFlip).ToList();
            if (flippable.Count > 0)
            {
                ImageHubTile tile = flippable[_random.Next(flippable.Count)];
                // Any state other than Flipped, including Semiexpanded or Collapsed, goes to
                // Flipped.
                tile.State = tile.State == ImageState.Flipped ? ImageState.Expanded : ImageState.Flipped;
            }
        }
    }
}
