/*
 * Feeds raw reply text to ZendenexAPI.ReadReply and checks how each API type's status rule sets
 * IsOK, ReturnCode, NoRetry and Title, and what comes back for text that is not JSON.
 */
using SyviDex.DataModel;
using Xunit;

namespace SyviDex.Tests
{
    public class ReplyTests
    {
        [Fact]
        public void StatusOneIsOkWithItsTitle()
        {
            ZendenexAPI api = new ZendenexAPI();
            object reply = api.ReadReply("{\"StatusInfo\":{\"Status\":1,\"ReturnCode\":\"成功\"},\"Title\":\"文章\",\"Items\":[{\"TYPE\":0,\"TXT\":\"正文\"}]}", ZendenexAPI.APIType.ContentShow);
            Assert.True(api.IsOK);
            Assert.Equal("文章", api.Title);
            Assert.Equal("正文", ((ContentShow)reply).Items[0].TXT);
        }

        [Fact]
        public void StatusThreeIsNotOkWithItsReason()
        {
            ZendenexAPI api = new ZendenexAPI();
            // Status 3 marks failure, with ReturnCode and NoRetry taken over from StatusInfo.
            api.ReadReply("{\"StatusInfo\":{\"Status\":3,\"ReturnCode\":\"密码错误\",\"NoRetry\":true}}", ZendenexAPI.APIType.UserRegLogin);
            Assert.False(api.IsOK);
            Assert.Equal("密码错误", api.ReturnCode);
            Assert.True(api.NoRetry);
        }

        [Fact]
        public void ShareAndItemRepliesUseTheirOwnStatusRule()
        {
            ZendenexAPI api = new ZendenexAPI();
            // Share2AIID replies hold their status under Status rather than StatusInfo, and a
            // ZIDItems reply has no status object at all yet still counts as OK.
            api.ReadReply("{\"Status\":{\"Status\":1},\"URL\":\"http://localhost/s/1\"}", ZendenexAPI.APIType.Share2AIID);
            Assert.True(api.IsOK);
            api.ReadReply("{\"ZID\":3,\"ZName\":\"栏目\"}", ZendenexAPI.APIType.ZIDItems);
            Assert.True(api.IsOK);
        }

        [Fact]
        public void ReplyThatIsNotJsonIsNotOkAndSaysWhy()
        {
            ZendenexAPI api = new ZendenexAPI();
            // Unparseable text yields null instead of throwing.
            Assert.Null(api.ReadReply("<html>502</html>", ZendenexAPI.APIType.ZIDList));
            Assert.False(api.IsOK);
            Assert.False(string.IsNullOrEmpty(api.ReturnCode));
        }
    }
}
