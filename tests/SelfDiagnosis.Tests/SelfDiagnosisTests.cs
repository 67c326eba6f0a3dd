/*
 * Drives the SelfDiagnosis plug-in through Agent, whose settings NewPlugin builds in memory so the
 * site configuration, CRM and IoT plug-ins all aim at one URL and its port. Each test starts a
 * plug-in and may point the shared helper's server URLs at a local TestServer, a refused loopback
 * port or a host that never resolves. It then runs one or more checks and compares each returned
 * line's key and pass flag with the expected SD code and text. Failure tests change files beside
 * the program (services.txt, SupportAssist.crt) and restore them in finally blocks so later tests
 * see the shipped copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Torritix.Client.Framework.Common;
using Torritix.SupportAssist.Client.AgentContracts;
using Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Interface;
using Xunit;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Tests
{
    /// <summary>
    /// The plug-in as the agent drives it. The plug-in's resolver and helper are static, so these tests stay in one class and run one after the other.
    /// </summary>
    public class SelfDiagnosisTests
    {
        /// <summary>
        /// Resolves ISelfDiagHelper again from the static container on every read; tests that
        /// assign its URLs after start expect the plug-in's checks to use those same values.
        /// </summary>
        private static ISelfDiagHelper Helper => SelfDiagnosisDependencyResolver.InitializeDependencies.GetService<ISelfDiagHelper>();

        /// <summary>
        /// Default non-blank registration id; SiteConfigurationFailuresGiveTheirCodes passes a
        /// single space instead and expects SD5011.
        /// </summary>
        private const string RegistrationId = "3f2b8c1e-7d45-4a9b-b6e0-5c1d9a7e2f40";

        private static SelfDiagnosis NewPlugin(string url, string registrationId = RegistrationId)
        {
            var settings = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["RegistrationId"] = registrationId,
                ["SiteConfigurationUrl"] = url,
                ["CrmUrl"] = url,
                ["IotHost"] = "127.0.0.1",
                ["IotPort"] = new Uri(url).Port.ToString()
            }).Build();
            // Agent creates its plug-ins in its constructor, so the settings are read once here
            // and a new URL needs a new plug-in.
            return new SelfDiagnosis(new Agent.Agent(settings));
        }

        private static SelfDiagnosis StartPlugin(string url, string registrationId = RegistrationId)
        {
            var plugin = NewPlugin(url, registrationId);
            plugin.OnStartPlugin();
            return plugin;
        }

        /// <summary>
        /// lines.Single throws unless the dictionary has exactly one entry, so each use also
        /// asserts that the check returned just one line.
        /// </summary>
        private static (string, bool) Single(Dictionary<string, bool> lines)
        {
            var line = lines.Single();
            return (line.Key, line.Value);
        }

        /// <summary>
        /// Each read asks TestServer.FreePort for a port again, so a test that needs the same URL
        /// twice must store it first. With nothing answering, the site configuration sync raises
        /// NetworkFailure because StatusCode is null, CRM gives false, and the IoT connect throws
        /// SocketException, which also gives false.
        /// </summary>
        private static string RefusedUrl => $"http://127.0.0.1:{TestServer.FreePort()}/";

        #region Checks

        [Fact]
        public async Task StartDecryptsEndPointsAndStopReturnsToCreated()
        {
            var plugin = NewPlugin(RefusedUrl);
            Assert.Equal(EPluginExecutionState.Created, plugin.PluginState);
            Assert.Equal(EServiceType.SelfDiagnosis, await plugin.GetServiceTypeAsync());

            // Start is expected to move the state to Started and fill the helper's URLs with the
            // decrypted values asserted below.
            plugin.OnStartPlugin();
            Assert.Equal("Started", plugin.GetAgentPluginInfo().PluginState);
            Assert.Equal("http://localhost:8080/heartbeat", Helper.HeartbeatUrl);
            Assert.Equal("http://localhost:8080/warranty", Helper.WarrantyUrl);

            plugin.OnStopPlugin();
            Assert.Equal(EPluginExecutionState.Created, plugin.PluginState);
        }

        [Fact]
        public void ServicesStatusGivesEachRunningServiceItsCode()
        {
            var lines = StartPlugin(RefusedUrl).SupportAssistServicesStatusCheck();

            // Keys lose their shared suffix and are sorted, so the comparison does not depend on
            // dictionary order; the five codes come from the shipped services.txt.
            Assert.Equal(
                new[] { "SD1001 - TorritixClientManagementService", "SD2001 - DDVRulesProcessor", "SD2003 - DDVDATACollector", "SD2005 - DDVCollectorSVCAPi", "SD4001 - TorritixTechHub" },
                lines.Keys.Select(key => key.Replace(" service: Available.", "")).OrderBy(key => key));
            Assert.All(lines.Values, Assert.True);
        }

        [Fact]
        public void SiteConfigurationSyncedGivesSD5001()
        {
            using var server = new TestServer(HttpStatusCode.OK);

            var lines = StartPlugin(server.Url).SiteConfigurationCheck();

            // The 200 answer makes SyncSiteConfigurationAsync return true without raising
            // SiteConfigurationError.
            Assert.Equal(("SD5001 - TechDirect Configuration: Reachable.", true), Single(lines));
        }

        [Fact]
        public void ServerUrlChecksReachAnAnsweringServer()
        {
            using var server = new TestServer(HttpStatusCode.OK);
            var plugin = StartPlugin(server.Url);
            // Assigned after start, which fills these URLs itself; each check is expected to echo
            // the URL it probed in its key.
            Helper.FtpServerUrl = Helper.WarrantyUrl = Helper.SATDAssetRegistrationUrl = Helper.HeartbeatUrl = server.Url;

            Assert.Equal(($"SD9101 - {server.Url}: Reachable.", true), Single(plugin.FtpServerUrlConnectivityCheck()));
            Assert.Equal(($"SD9209 - {server.Url}: Reachable.", true), Single(plugin.WarrantyUrlConnectivityCheck()));
            Assert.Equal(($"SD9203 - {server.Url}: Reachable.", true), Single(plugin.SATDAssetRegistrationUrlConnectivityCheck()));
            Assert.Equal(($"SD9201 - {server.Url}: Reachable.", true), Single(plugin.LastHeartBeatCheck()));
        }

        [Fact]
        public void FileUploadChecksReachAnAnsweringServer()
        {
            using var server = new TestServer(HttpStatusCode.OK);
            var plugin = StartPlugin(server.Url);
            Helper.FileUploadCollectionUrl = Helper.FileUploadClickStreamUrl = server.Url;

            Assert.Equal(($"SD9105 - {server.Url}: Reachable.", true), Single(plugin.FileUploadCollectionUrlConnectivityCheck()));
            Assert.Equal(($"SD9207 - {server.Url}: Reachable.", true), Single(plugin.FileUploadClickStreamUrlConnectivityCheck()));
        }

        [Fact]
        public void PortsAvailableWhenAnAgentPortListens()
        {
            // 8884 is one of the four ports named in the SD9302 key; one listening port is
            // expected to be enough for SD9301.
            using var listener = new TcpListener(IPAddress.Loopback, 8884);
            listener.Start();

            var line = StartPlugin(RefusedUrl).PortsAvailabilityCheck().Single();

            // Only the prefix is asserted; the port list after it is not.
            Assert.StartsWith("SD9301 - Ports Available <", line.Key);
            Assert.True(line.Value);
        }

        [Fact]
        public void CrmServerReachableWhenItAnswers()
        {
            using var server = new TestServer(HttpStatusCode.NotFound);

            var lines = StartPlugin(server.Url).CRMServerConnectivityCheck();

            // A 404 still passes, because the CRM plug-in in Agent returns true whenever
            // StatusCode has a value.
            Assert.Equal(("SD9303 - Central Resource Manager: Reachable.", true), Single(lines));
        }

        [Fact]
        public void IotAvailableWhenConnected()
        {
            using var server = new TestServer(HttpStatusCode.OK);

            var lines = StartPlugin(server.Url).IotConnectivityStatusCheck();

            Assert.Equal(("SD5501 - Remote Action service: Available.", true), Single(lines));
        }

        #endregion

        #region Failures

        [Fact]
        public void SiteConfigurationFailuresGiveTheirCodes()
        {
            // A blank registration id is expected to give SD5011 even with a refused URL, which
            // alone gives SD5005 below.
            Assert.Equal(("SD5011 - TechDirect Configuration: Unreachable.", false), Single(StartPlugin(RefusedUrl, " ").SiteConfigurationCheck()));

            var certificate = Path.Combine(AppContext.BaseDirectory, "SupportAssist.crt");
            // With the certificate moved aside, SD5010 is expected; finally moves it back for
            // later tests.
            File.Move(certificate, certificate + ".away");
            try
            {
                Assert.Equal(("SD5010 - TechDirect Configuration: Unreachable.", false), Single(StartPlugin(RefusedUrl).SiteConfigurationCheck()));
            }
            finally
            {
                File.Move(certificate + ".away", certificate);
            }

            // The agent raises NetworkFailure when the site configuration gives no answer.
            Assert.Equal(("SD5005 - TechDirect Configuration: Unreachable.", false), Single(StartPlugin(RefusedUrl).SiteConfigurationCheck()));
        }

        [Fact]
        public void FileUploadCountsAnErrorAnswerAsReachableAndNoAnswerAsUnreachable()
        {
            using var server = new TestServer(HttpStatusCode.NotFound);
            var plugin = StartPlugin(server.Url);
            // Read once, since each RefusedUrl read picks another port and the helper and expected
            // keys must share one URL.
            var refused = RefusedUrl;

            Helper.FileUploadCollectionUrl = server.Url;
            Assert.Equal(($"SD9105 - {server.Url}: Reachable.", true), Single(plugin.FileUploadCollectionUrlConnectivityCheck()));

            Helper.FileUploadCollectionUrl = Helper.FileUploadClickStreamUrl = refused;
            Assert.Equal(($"SD9106 - {refused}: Unreachable.", false), Single(plugin.FileUploadCollectionUrlConnectivityCheck()));
            Assert.Equal(($"SD9208 - {refused}: Unreachable.", false), Single(plugin.FileUploadClickStreamUrlConnectivityCheck()));
        }

        [Fact]
        public void ServerUrlChecksFailForAnUnresolvableHost()
        {
            // The .invalid top-level domain is reserved and never resolves, so these checks fail
            // on name lookup, not on a refused port.
            const string url = "http://supportassist.invalid/";
            var plugin = StartPlugin(RefusedUrl);
            Helper.FtpServerUrl = Helper.WarrantyUrl = Helper.SATDAssetRegistrationUrl = Helper.HeartbeatUrl = url;

            Assert.Equal(($"SD9102 - {url}: Unreachable.", false), Single(plugin.FtpServerUrlConnectivityCheck()));
            Assert.Equal(($"SD9210 - {url}: Unreachable.", false), Single(plugin.WarrantyUrlConnectivityCheck()));
            Assert.Equal(($"SD9204 - {url}: Unreachable.", false), Single(plugin.SATDAssetRegistrationUrlConnectivityCheck()));
            Assert.Equal(($"SD9202 - {url}: Unreachable.", false), Single(plugin.LastHeartBeatCheck()));
        }

        [Fact]
        public void StoppedServicesGiveTheirFailureCodes()
        {
            using var listener = new TcpListener(IPAddress.Loopback, 8884);
            listener.Start();
            var services = Path.Combine(AppContext.BaseDirectory, "services.txt");
            var shipped = File.ReadAllText(services);
            // Only two services are listed, both Stopped. The single SD2004 line means services
            // absent from the file give no line. With 8884 still listening, SD9302 ties the port
            // check to the stopped SupportAssistAgent entry.
            File.WriteAllText(services, "DDVDATACollector Stopped\nSupportAssistAgent Stopped\n");
            try
            {
                var plugin = StartPlugin(RefusedUrl);

                Assert.Equal(("SD2004 - DDVDATACollector service: Unavailable.", false), Single(plugin.SupportAssistServicesStatusCheck()));
                Assert.Equal(("SD9302 - Ports <8884/8883/8886/8885>: Unreachable.", false), Single(plugin.PortsAvailabilityCheck()));
            }
            finally
            {
                File.WriteAllText(services, shipped);
            }
        }

        [Fact]
        public void IotUnavailableWhenNotConnected()
        {
            var lines = StartPlugin(RefusedUrl).IotConnectivityStatusCheck();

            // Both outcomes share code SD5501; only the text and flag differ.
            Assert.Equal(("SD5501 - Remote Action service: Unavailable.", false), Single(lines));
        }

        #endregion
    }
}
