/*
 * Pins small rules the app relies on: Func's number, text and colour helpers, ActionItem copying
 * and encoding, Encrypt's MD5 and Base64, the supported action types, and which CObject member
 * gives a CItem's picture.
 */
using System.Linq;
using SyviDex.Common;
using SyviDex.DataModel;
using Windows.UI;
using Xunit;

namespace SyviDex.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Text that is empty or not a number reads as 0, so 0 also results from bad input.
        /// </summary>
        [Theory]
        [InlineData("42", 42)]
        [InlineData("abc", 0)]
        [InlineData("", 0)]
        public void ParseStringToIntGivesZeroForNonNumbers(string text, int expected)
        {
            Assert.Equal(expected, Func.ParseStringToInt(text));
        }

        /// <summary>
        /// Left cuts to at most 7 characters; StrLeft adds "..." only when it cut, so nine
        /// characters give seven plus the dots, and null gives "" for both.
        /// </summary>
        [Theory]
        [InlineData(null, "", "")]
        [InlineData("短标题", "短标题", "短标题")]
        [InlineData("一二三四五六七八九", "一二三四五六七", "一二三四五六七...")]
        public void LeftAndStrLeftCutToN(string text, string left, string strLeft)
        {
            Assert.Equal(left, Func.Left(text, 7));
            Assert.Equal(strLeft, Func.StrLeft(text, 7));
        }

        /// <summary>
        /// Eight hex digits read as ARGB and six as RGB with alpha FF; anything else, such as five
        /// digits or a colour name, gives A 00 with R, G and B at FF.
        /// </summary>
        [Theory]
        [InlineData("#80FF0000", 0x80, 0xFF, 0x00, 0x00)]
        [InlineData("#00FF00", 0xFF, 0x00, 0xFF, 0x00)]
        [InlineData("#12345", 0x00, 0xFF, 0xFF, 0xFF)]
        [InlineData("blue", 0x00, 0xFF, 0xFF, 0xFF)]
        public void ToColorReadsTileColours(string text, int a, int r, int g, int b)
        {
            Color color = Func.ToColor(text);
            Assert.Equal(new[] { a, r, g, b }, new int[] { color.A, color.R, color.G, color.B });
        }

        [Fact]
        public void CopyIsIndependentAndKeepsEveryDataMember()
        {
            ActionItem original = new ActionItem
            {
                ActionID = 11, ActionType = 1, ActionName = "检索", ZID = 5, SourceID = "s1", Description = "d",
                ActionParam = "&a=1", IMG = "i", DefaultAction = true, UIControl = 6, UIWindow = true, UIBack = true,
                CacheTime = 30, ConfirmTitle = "c", APIURL = "u", DynaID = 7, square = "q"
            };
            ActionItem copy = original.Copy();
            // Appending to the copy's ActionParam must leave the original's untouched; the
            // reflection loop then compares every other public property.
            copy.ActionParam += "&keyword=x";
            Assert.NotSame(original, copy);
            Assert.Equal("&a=1", original.ActionParam);
            foreach (var property in typeof(ActionItem).GetProperties().Where(p => p.Name != "ActionParam"))
            {
                Assert.Equal(property.GetValue(original), property.GetValue(copy));
            }
        }

        [Fact]
        public void EncodeKeepsSixteenFieldsInOrder()
        {
            ActionItem action = new ActionItem { ZID = 5, ActionID = 2, ActionType = 1, ActionName = "n", SourceID = "s", DynaID = 9 };
            // Newline-separated fields start ZID, ActionID, ActionType, ActionName, SourceID, then
            // a bool printed False, with DynaID at index 15.
            string[] fields = action.Encode().Split('\n');
            Assert.Equal(16, fields.Length);
            Assert.Equal(new[] { "5", "2", "1", "n", "s", "False" }, fields.Take(6));
            Assert.Equal("9", fields[15]);
        }

        [Fact]
        public void Md5GivesLowercaseHexAndEmptyForEmptyText()
        {
            // Lowercase hex is expected, and empty text gives an empty string rather than a
            // digest.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Encrypt.MD5("abc"));
            Assert.Equal("", Encrypt.MD5(""));
        }

        [Theory]
        [InlineData("中文 text")]
        [InlineData("")]
        public void DecodeBase64ReversesEncodeBase64(string text)
        {
            Assert.Equal(text, Encrypt.DecodeBase64(Encrypt.EncodeBase64(text)));
        }

        [Fact]
        public void DecodeBase64GivesBackTextThatIsNotBase64()
        {
            // Input that is not Base64 comes back unchanged instead of raising an error.
            Assert.Equal("not base64!", Encrypt.DecodeBase64("not base64!"));
        }

        [Fact]
        public void SupportedActionTypesAreTheListedOnes()
        {
            // Scans -5 through 114 and expects exactly 1 to 4, 10 to 13, 101 and 102.
            int[] supported = Enumerable.Range(-5, 120).Where(ActionItemHelp.SupportActionType).ToArray();
            Assert.Equal(new[] { 1, 2, 3, 4, 10, 11, 12, 13, 101, 102 }, supported);
        }

        [Fact]
        public void CItemPictureComesFromTheObjectOfItsCType()
        {
            CObject all = new CObject
            {
                TaobaoListItem = new TaobaoListItem { Picture = "t.jpg" },
                WeiboTimelineItem = new WeiboTimelineItem { Picture = "w.jpg" },
                ForumPostListItem = new ForumPostListItem { Picture = "f.jpg" },
            };
            // One CObject serves CType 1 to 4: 1 takes Taobao, 2 Weibo, 3 Forum, each as an
            // address ending in &u= and the picture; 4, a missing member, a missing CObject or a
            // null CItem give "".
            string[] pictures = new[] { 1, 2, 3, 4 }.Select(ctype =>
            {
                all.CType = ctype;
                return CObjectHelp.GetCItemPicture(new CItem { CObject = all });
            }).ToArray();
            Assert.EndsWith("&u=t.jpg", pictures[0]);
            Assert.EndsWith("&u=w.jpg", pictures[1]);
            Assert.EndsWith("&u=f.jpg", pictures[2]);
            Assert.Equal("", pictures[3]);
            Assert.Equal("", CObjectHelp.GetCItemPicture(new CItem { CObject = new CObject { CType = 2 } }));
            Assert.Equal("", CObjectHelp.GetCItemPicture(new CItem()));
            Assert.Equal("", CObjectHelp.GetCItemPicture(null));
        }
    }
}
