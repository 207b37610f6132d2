/*
 * Checks that Language.Get in the Login and Deliver namespaces resolves a key, resolves a second
 * argument that is itself a key before inserting it, and returns unknown keys unchanged.
 */
using Xunit;

namespace Program.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void LoginTextTakesAnArgumentThatIsAKey()
        {
            Assert.Equal("请输入账号", Login.Data.Language.Get("Lang.Alert.Required", "Lang.Account"));
            Assert.Equal("确定要退出登录吗？", Login.Data.Language.Get("Lang.Alert.AreYouSure", "Lang.DropOut"));
        }

        [Fact]
        public void DeliverTextTakesAnArgumentThatIsAKey()
        {
            Assert.Equal("请输入退货备注", TMS.Deliver.Include.Language.Get("Lang.Alert.Required", "Lang.ReturnMemo"));
        }

        [Fact]
        public void MissingKeyGivesTheKeyItself()
        {
            Assert.Equal("Lang.NoSuchKey", TMS.Deliver.Include.Language.Get("Lang.NoSuchKey"));
            // An argument that is not a key goes into the resolved template as written.
            Assert.Equal("请输入plain", TMS.Deliver.Include.Language.Get("Lang.Alert.Required", "plain"));
        }
    }
}
