/*
 * Shared small helpers: a random nonce, truncation of text that tolerates null, lenient number
 * parsing, hex colour parsing, and a depth-first search of the visual tree.
 */
using System;
using System.Globalization;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace SyviDex.Common
{
    /// <summary>
    ///     公用函数，其他地方用到的公用函数都在这里
    /// </summary>
    class Func
    {
        /// <summary>
        /// A single Random is shared by all calls, so quick successive calls draw from one sequence
        /// instead of reseeding.
        /// </summary>
        private static Random RndSeed = new Random();

        public static string GenerateRndNonce()
        {
            // Each Next(1, 99999999) gives a value from 1 to 99999998, padded to eight digits (42
            // becomes "00000042"), so the nonce is always 32 digits long.
            return RndSeed.Next(1, 99999999).ToString("00000000") + RndSeed.Next(1, 99999999).ToString("00000000") +
                   RndSeed.Next(1, 99999999).ToString("00000000") + RndSeed.Next(1, 99999999).ToString("00000000");
        }

        /// <summary>
        /// 取前 n 个字符（标题用）；null 得空串
        /// </summary>
        public static string Left(string text, int length)
        {
            if (text == null)
            {
                return string.Empty;
            }
            // For example, Left("abcdef", 3) gives "abc", and a length at or above the text's
            // length returns the text unchanged.
            return text.Length <= length ? text : text.Substring(0, length);
        }

        /// <summary>
        /// 取前 n 个字符（摘要用），截断时以 "..." 结尾；null 得空串
        /// </summary>
        public static string StrLeft(string text, int length)
        {
            if (text == null)
            {
                return string.Empty;
            }
            // The "..." is added on top of length, so StrLeft("abcdef", 3) gives "abc...", which
            // is length + 3 characters.
            return text.Length <= length ? text : text.Substring(0, length) + "...";
        }

        /// <summary>
        /// 文本转整数，不是数字时得 0
        /// </summary>
        public static int ParseStringToInt(string text)
        {
            int result;
            // Inputs such as "12a", null, or a number beyond the int range all give 0.
            return int.TryParse(text, out result) ? result : 0;
        }

        /// <summary>
        /// 装箱的序号（Index）转整数，没有时得 0
        /// </summary>
        public static int GetQueryInt(object value)
        {
            // Only a boxed int counts; a boxed long or the string "3" gives 0.
            return value is int ? (int)value : 0;
        }

        /// <summary>
        /// "#AARRGGBB" 或 "#RRGGBB" 转颜色；空或格式不对得透明色
        /// </summary>
        public static Color ToColor(string text)
        {
            string hex = (text ?? "").TrimStart('#');
            uint argb;
            // For example, "#FF8000" has six digits, so alpha is forced to 0xFF, giving (255, 255,
            // 128, 0); "#80FF0000" keeps its alpha of 0x80.
            if ((hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
            {
                if (hex.Length == 6)
                {
                    argb |= 0xFF000000;
                }
                return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            }
            // The fallback is white with alpha 0, so it is fully transparent.
            return Color.FromArgb(0, 255, 255, 255);
        }

        /// <summary>
        /// 在可视树中找第一个 T 类型的子元素，没有时得 null
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // Each child is checked, then its whole subtree, before the next sibling, so the
                // match returned is the first one in depth-first pre-order.
                T found = child as T ?? FindVisualChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
