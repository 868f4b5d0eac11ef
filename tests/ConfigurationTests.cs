using Intel.WiDi.WindowManager.Configuration;
using Xunit;

namespace Intel.WiDi.WindowManager.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void ShippedConfigurationLoadsItsFlagsAndWindowEntries()
        {
            var configuration = WiDiWidigetSection.Configuration;

            Assert.NotNull(configuration);
            Assert.False(configuration.DebugModeEnabled);
            Assert.True(configuration.IndividualWindowSelectionModeEnabled);
            var browser = configuration.Windows["IEFrame"];
            Assert.Equal("D:7A,U:7A", browser.FullScreenEnterSequence);
            Assert.Equal("D:7A,U:7A", browser.FullScreenExitSequence);
            Assert.False(browser.Ignore);
            Assert.False(browser.IgnoreChildOnly);
            Assert.False(browser.NoMaximize);
        }
    }
}
