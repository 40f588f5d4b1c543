/*
 * Reads values from Config.xml through the MobileSettings singleton and checks that a setter
 * changes both the property and the file.
 */
using Fennovik.Mobile.General;
using Xunit;

namespace Fennovik.Mobile.General.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ReadsConfigXmlAndWritesThroughASetter()
        {
            var settings = MobileSettings.Instance;
            Assert.Equal("GSA_DB", settings.DatabaseName);
            Assert.Equal(3.2, settings.BatteryVoltageTreshold);
            Assert.Equal((byte)255, settings.M40EndofByte);

            string before = settings.FtpRemoteDirectory;
            try
            {
                settings.FtpRemoteDirectory = "/written";
                Assert.Equal("/written", settings.FtpRemoteDirectory);
                Assert.Contains("/written", System.IO.File.ReadAllText("Config.xml"));
            }
            finally
            {
                // The old value is written back even when an assertion fails, because later tests
                // and fixtures read the same Config.xml.
                settings.FtpRemoteDirectory = before;
            }
        }
    }
}
