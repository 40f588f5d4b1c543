using System;
using System.IO;
using Fennovik.Mobile.Communication;
using Microsoft.Win32;
using OpenNETCF.Net;
using Xunit;

namespace Fennovik.Mobile.Network.Tests
{
    public class NetworkConnectionTests
    {
        /// <summary>
        /// The connection-manager provider key under which the handheld lists its GPRS connections.
        /// </summary>
        private const string ProvidersKey = @"Comm\ConnMgr\Providers\{EF097F4C-DC4B-4c98-8FF6-AEF805DC0E8E}";

        [Fact]
        public void ConnectToAnyConnectsAndDisconnectDisconnects()
        {
            var connection = new NetworkConnection();
            bool disconnected = false;
            connection.Disconnected += () => disconnected = true;

            Assert.True(connection.ConnectToAny());
            Assert.Equal(ConnectionStatus.Connected, connection.Status);

            connection.Disconnect();
            Assert.Equal(ConnectionStatus.Disconnected, connection.Status);
            Assert.True(disconnected);

            // A second attempt waits for its own connection too.
            Assert.True(connection.ConnectToAny());
            Assert.Equal(ConnectionStatus.Connected, connection.Status);
        }

        [Fact]
        public void ConnectGprsConnectsThroughAProviderListedInTheRegistry()
        {
            // Mono emulates the registry in files; this run's keys go to a folder of its own
            // (when the registry has not been opened before in this process).
            string registry = Path.Combine(Path.GetTempPath(), "registry-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            try
            {
                Assert.False(new NetworkConnection().ConnectGprs());

                Guid gprs = new ConnectionManager().EnumDestinations()[0].Guid;
                Registry.LocalMachine.CreateSubKey(ProvidersKey + @"\HTTP-" + gprs.ToString("B")).Close();

                var connection = new NetworkConnection();
                Assert.True(connection.ConnectGprs());
                Assert.Equal(ConnectionStatus.Connected, connection.Status);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(ProvidersKey, false);
                if (Directory.Exists(registry))
                    Directory.Delete(registry, true);
            }
        }
    }
}
