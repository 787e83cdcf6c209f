using WELDAZO.Controller;
using Xunit;

namespace WELDAZO.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Config()
        {
            Assert.Equal("test-key", CtrlWebConfig.GetAppSetting("encryptkey"));
        }
    }
}
