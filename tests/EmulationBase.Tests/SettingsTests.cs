/*
 * Checks that Settings.Default holds each listed setting with the expected default value.
 */
using EmulationBase.Properties;
using Xunit;

namespace EmulationBase.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void HoldsEverySettingTheStartReads()
        {
            var settings = Settings.Default;

            Assert.Equal("", settings["SystemConfigString"]);
            Assert.Equal("", settings["Visualization"]);
            // Unboxing casts throw InvalidCastException when a setting is stored under another
            // type, so these lines check the type as well as the value: 1 must be an int and 1.0 a
            // double.
            Assert.Equal(1, (int)settings["Starttime"]);
            Assert.Equal(1, (int)settings["Stoptime"]);
            Assert.Equal("narrow", (string)settings["Arrangement"]);
            Assert.Equal("", (string)settings["MyIPAddress"]);
            Assert.Equal(1.0, (double)settings["Zoom"]);
            Assert.Equal(800.0, (double)settings["Width"]);
            Assert.Equal(500.0, (double)settings["Height"]);
            Assert.Equal(10.0, (double)settings["Top"]);
            Assert.Equal(10.0, (double)settings["Left"]);
        }
    }
}
