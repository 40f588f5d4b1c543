using System;
using System.IO;
using Fennovik.Mobile.General;
using Microsoft.Win32;
using Xunit;

namespace Fennovik.Mobile.General.Tests
{
    public class SerialPortHelperTests
    {
        [Fact]
        public void GivesTheComPortsOfADeviceWithoutBluetoothPorts()
        {
            // Mono emulates the registry in files; this run's keys go to a folder of its own
            // (when the registry has not been opened before in this process).
            string registry = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            try
            {
                using (RegistryKey active = Registry.LocalMachine.CreateSubKey(@"Drivers\Active\01"))
                {
                    active.SetValue("Name", "COM1:");
                    active.SetValue("Key", @"Drivers\BuiltIn\Serial");
                }
                using (RegistryKey driver = Registry.LocalMachine.CreateSubKey(@"Drivers\BuiltIn\Serial"))
                    driver.SetValue("FriendlyName", "Built-in serial port");

                Assert.Equal(new[] { "COM1", "Built-in serial port" }, Assert.Single(SerialPortHelper.GetComPortInfo()));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree("Drivers", false);
                if (Directory.Exists(registry))
                    Directory.Delete(registry, true);
            }
        }
    }
}
