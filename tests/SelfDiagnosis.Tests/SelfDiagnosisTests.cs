using System.Linq;
using System.Threading.Tasks;
using Torritix.Client.Framework.Common;
using Torritix.SupportAssist.Client.AgentContracts;
using Xunit;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Tests
{
    public class SelfDiagnosisTests
    {
        [Fact]
        public async Task StartDecryptsEndPointsAndStopReturnsToCreated()
        {
            var plugin = new SelfDiagnosis(new TestAgent());
            Assert.Equal(EPluginExecutionState.Created, plugin.PluginState);
            Assert.Equal(EServiceType.SelfDiagnosis, await plugin.GetServiceTypeAsync());

            plugin.OnStartPlugin();
            Assert.Equal("Started", plugin.GetAgentPluginInfo().PluginState);

            var line = plugin.LastHeartBeatCheck().Single().Key;
            Assert.Matches(@"^SD920[12] - http://localhost:8080/heartbeat: ", line);

            plugin.OnStopPlugin();
            Assert.Equal(EPluginExecutionState.Created, plugin.PluginState);
        }
    }
}
