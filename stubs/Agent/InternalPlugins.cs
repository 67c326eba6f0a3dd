// Stand-ins for the agent's internal plug-ins that SelfDiagnosis resolves through it: the
// central data store, the site configuration manager, the BIOS credential manager (CRM) and
// the IoT (Remote Action) plug-in. Each computes its answer from the agent's settings.
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Torritix.SupportAssist.Client.AgentContracts;
using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.DomainModel.SiteConfiguration.Args;
using Torritix.SupportAssist.Client.RestFramework;

namespace Torritix.SupportAssist.Agent
{
    /// <summary>
    /// Central data store: the registration of this client.
    /// </summary>
    internal sealed class CentralDataStore : ICentralDataStore
    {
        private readonly string _registrationId;

        public CentralDataStore(string registrationId)
        {
            _registrationId = registrationId;
        }

        public Task<RegistrationDetails> GetRegistrationDetailsAsync()
        {
            return Task.FromResult(new RegistrationDetails { RegistrationId = _registrationId });
        }
    }

    /// <summary>
    /// Site configuration manager: fetches the site configuration, raising SiteConfigurationError when that fails.
    /// </summary>
    internal sealed class SiteConfigurationManager : ISiteConfigurationManager
    {
        private readonly Agent _agent;
        private readonly string _url;

        public SiteConfigurationManager(Agent agent, string url)
        {
            _agent = agent;
            _url = url;
        }

        public Task<bool> SyncSiteConfigurationAsync()
        {
            return Task.Run(() =>
            {
                var response = new RestClient().CheckNetworkConnectivity(_url, HttpMethod.Get, new Dictionary<string, string>());
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                var errorCode = response.StatusCode.HasValue ? SiteConfigurationErrorCodes.NoResponseFromAPI : SiteConfigurationErrorCodes.NetworkFailure;
                _agent.RaiseEvent(SiteConfigurationEvents.SiteConfigurationError.ToString(), new SiteConfigurationErrorEventArgs { SiteConfigurationErrorCode = errorCode });
                return false;
            });
        }
    }

    /// <summary>
    /// BIOS credential manager: the CRM server is reachable when its URL gives any HTTP answer.
    /// </summary>
    internal sealed class BiosCredentialManager : IBiosCredentialManager
    {
        private readonly string _crmUrl;

        public BiosCredentialManager(string crmUrl)
        {
            _crmUrl = crmUrl;
        }

        public Task<bool> TestCrmConnectivityAsync()
        {
            return Task.Run(() => new RestClient().CheckNetworkConnectivity(_crmUrl, HttpMethod.Get, new Dictionary<string, string>()).StatusCode.HasValue);
        }
    }

    /// <summary>
    /// IoT plug-in: connected when a TCP connection to the IoT endpoint opens.
    /// </summary>
    internal sealed class IotPlugin : IIotPlugin
    {
        private readonly string _host;
        private readonly int _port;

        public IotPlugin(string host, int port)
        {
            _host = host;
            _port = port;
        }

        public async Task<bool> GetIotConnectionStatusAsync()
        {
            try
            {
                using var client = new TcpClient();
                await client.ConnectAsync(_host, _port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
