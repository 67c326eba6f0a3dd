/*
 * Implements a Windows-only SupportAssist plugin whose health checks each return a dictionary that
 * maps a message text to a pass or fail flag. The host constructs it with an agent and then calls
 * OnStartPlugin. That call resolves services from SelfDiagnosisDependencyResolver, decrypts the
 * endpoint settings into the shared helper and marks the plugin Started. Every check method calls
 * that helper, so the checks depend on OnStartPlugin having assigned it first. The service-status
 * check is the only one built here: it turns each service's running status into a labelled entry
 * through a message-code lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Versioning;
using System.ServiceProcess;
using System.Threading.Tasks;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Common.Annotations;
using Torritix.Client.Framework.Interfaces;
using Torritix.SupportAssist.Client.AgentContracts;
using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.Logger;
using Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Interface;
using Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.PluginHelper;
using Torritix.SupportAssist.Client.SecurityHelper;
using Torritix.SupportAssist.Client.ServiceRegistry;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis
{
    /// <summary>
    /// The attributes reuse the constants below, so the metadata the host reads matches what
    /// GetAgentPluginInfo reports. PluginVersion also serves as the version required of the other
    /// plugin id.
    /// </summary>
    [Plugin(PluginId, PluginName, Version = PluginVersion)]
    [Descriptor(Description = PluginDesc)]
    [Publisher(Name = PublisherCompany, Website = PublisherWebsite, Support = PublisherSupport)]
    [PublishedInterface(typeof(ISelfDiagnosis))]
    [PluginRequires(Id = "{594d4321-9b38-4603-a1b7-66dc5486bbe0}", Version = PluginVersion)]
    [SupportedOSPlatform("windows")]    
    public class SelfDiagnosis : ISelfDiagnosis
    {
        #region private members

        /// <summary>
        /// These constants are shared by the attributes and GetAgentPluginInfo. PluginVersion is
        /// also reported as the API version.
        /// </summary>
        private const string PluginName = "SelfDiagnosis plugin";
        private const string PluginVersion = "1.0";
        /// <summary>
        /// This must stay a well-formed GUID string, because GetAgentPluginInfo parses it with new
        /// Guid and that throws FormatException on a malformed value.
        /// </summary>
        private const string PluginId = "{05C06C3D-83E9-4466-A106-6C08CA42EA1C}";
        private const string PluginDesc = "Self Diagnosis plugin to check SupportAssist health";
        private const string PublisherCompany = "Torritix Inc.";
        private const string PublisherWebsite = "https://torritix.example";
        private const string PublisherSupport = "SupportAssist Client";

        private readonly ILogger Logger = LogManager.GetLogger(typeof(SelfDiagnosis), null);

        /// <summary>
        /// Read and written only through PluginState, which guards it with the lock.
        /// </summary>
        private EPluginExecutionState _pluginState;
        private readonly IAgent _pluginAgent;
        private ISelfDiagHelper _selfDiagHelper;
        /// <summary>
        /// The lock is static, so one lock object is shared by every instance of the plugin and
        /// serialises state access across all of them.
        /// </summary>
        private static readonly object _syncObject = new();

        #endregion

        #region public methods

        /// <summary>
        /// Only records the Created state and keeps the agent, which OnStartPlugin later hands to
        /// the helper. No dependencies are resolved until start.
        /// </summary>
        public SelfDiagnosis(IAgent agent)
        {
            lock (_syncObject)
            {
                // The assignment goes through the property, which takes the same lock again. C#
                // locks are re-entrant on the same thread, so this nested lock cannot deadlock.
                PluginState = EPluginExecutionState.Created;
                _pluginAgent = agent;
            }
        }

        /// <summary>
        /// Builds a new descriptor on each call, so PluginState reflects the state at call time,
        /// for example "Started" after a successful OnStartPlugin. PluginEnabled is reported as
        /// true in every case.
        /// </summary>
        public AgentPluginInfo GetAgentPluginInfo()
        {
            return new AgentPluginInfo
            {
                PluginName = PluginName,
                PluginGuid = new Guid(PluginId),
                PluginVersion = PluginVersion,
                PluginDescription = PluginDesc,
                PluginApiVersion = PluginVersion,
                PluginEnabled = true,
                PluginState = PluginState.ToString()
            };
        }

        #endregion public methods

        #region public properties

        /// <summary>
        /// Gets and sets the state of the plugin.
        /// </summary>
        /// <value>The state of the plugin.</value>
        public EPluginExecutionState PluginState
        {
            // The lock makes a read wait for any state change in progress on another thread.
            get
            {
                lock (_syncObject)
                {
                    return _pluginState;
                }
            }
            set
            {
                lock (_syncObject)
                {
                    _pluginState = value;
                }
            }
        }

        #endregion

        #region ISupportAssistPluginType
        /// <summary>
        /// Gets the service type of this plugin
        /// </summary>
        /// <returns>The service type of this plugin</returns>
        public Task<EServiceType> GetServiceTypeAsync()
        {
            // Runs a constant on the thread pool so callers get an awaitable; the result is
            // SelfDiagnosis on every call.
            return Task.Run(() =>
            {
                return EServiceType.SelfDiagnosis;
            });
        }

        #endregion

        /// <summary>
        /// Notification handler to receive 'NotificationType' notification 
        /// encapsulated within 'BaseCommand' class
        /// </summary>
        /// <param name="eventMessage">'NotificationType' notification 
        /// encapsulated within 'BaseCommand' class</param>
        /// <returns>Void</returns>
        public Task NotifyAsync(BaseCommand eventMessage)
        {
            // Both notification overloads only write a debug line and do not read the message
            // argument.
            return Task.Run(() =>
            {
                Logger.Debug("Need to implement");
            });
        }

        /// <summary>
        /// Notification handler to receive 'NotificationType' notification 
        /// encapsulated within 'MessageResponse' class
        /// </summary>
        /// <param name="eventMessage">'NotificationType' notification 
        /// encapsulated within 'MessageResponse' class</param>
        /// <returns>Void</returns>
        public Task NotifyAsync(MessageResponse eventMessage)
        {
            return Task.Run(() =>
            {
                Logger.Debug("Need to implement");
            });
        }

        /// <summary>
        /// Handler to receive plugin start notification.
        /// This method should be called after instantiating plugin.
        /// </summary>
        public void OnStartPlugin()
        {
            Logger.Info("Self Diagnosis Plugin initiated");
            try
            {
                // The first access to InitializeDependencies builds the whole container and loads
                // endPoints.json. A missing file or a failed registration therefore surfaces here
                // and lands in the catch below.
                var encryptionDecryption = SelfDiagnosisDependencyResolver.InitializeDependencies.GetService<IEncryptionDecryption>();
                var selfDiagnosisKeyProvider = SelfDiagnosisDependencyResolver.InitializeDependencies.GetService<ISelfDiagnosisKeyProvider>();
                var configuration = SelfDiagnosisDependencyResolver.InitializeDependencies.GetService<IConfigurationRoot>();

                _selfDiagHelper = SelfDiagnosisDependencyResolver.InitializeDependencies.GetService<ISelfDiagHelper>();
                // Each endpoint is stored encrypted in configuration and decrypted with the key
                // from the key provider. The key is fetched again for each setting.
                _selfDiagHelper.FtpServerUrl = encryptionDecryption.DecryptString(
                    configuration["FtpServerUrl"], selfDiagnosisKeyProvider.GetAccessProviderKey());
                _selfDiagHelper.FileUploadCollectionUrl = encryptionDecryption.DecryptString(
                    configuration["FileUploadCollectionUrl"], selfDiagnosisKeyProvider.GetAccessProviderKey());
                _selfDiagHelper.SATDAssetRegistrationUrl = encryptionDecryption.DecryptString(
                    configuration["RegistrationRestUrl"], selfDiagnosisKeyProvider.GetAccessProviderKey());
                _selfDiagHelper.FileUploadClickStreamUrl = encryptionDecryption.DecryptString(
                    configuration["FileUploadCollectionUrl"], selfDiagnosisKeyProvider.GetAccessProviderKey());
                _selfDiagHelper.WarrantyUrl = encryptionDecryption.DecryptString(
                    configuration["WarrantyRestUrl"], selfDiagnosisKeyProvider.GetAccessProviderKey());
                _selfDiagHelper.HeartbeatUrl = encryptionDecryption.DecryptString(
                    configuration["HeartBeatServerUrl"], selfDiagnosisKeyProvider.GetAccessProviderKey());
                // The helper is a singleton in the container, so these assignments are visible to
                // anything else that resolves it.
                _selfDiagHelper.PluginAgent = _pluginAgent;
                // The state is set last, so Started is reported only after every property above
                // was assigned. An exception anywhere above skips this line.
                PluginState = EPluginExecutionState.Started;
                Logger.Info($"SelfDiagnosis plugin: {PluginState}");
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the host sees a normal return. The state
                // keeps its previous value (Created after construction), and _selfDiagHelper stays
                // unset if resolving it was the step that failed.
                Logger.Error($"Exception occured while loading Self Diagnosis Plugin: {ex}");
            }
        }

        /// <summary>
        /// Handler to receive pre-unload notification from plugin host.
        /// This method should be called before un-loading the plugin.
        /// </summary>
        public void OnStopPlugin()
        {
            // Only the state is reset; the helper and its URLs stay assigned. A later
            // OnStartPlugin resolves the same singleton helper again and overwrites them.
            PluginState = EPluginExecutionState.Created;
            Logger.Info($"SelfDiagnosis plugin: {PluginState}");
            Logger.Info($"Plugin stopped: {EServiceType.SelfDiagnosis}");
        }

        /// <summary>
        /// Check for supportassist required services
        /// </summary>
        public Dictionary<string, bool> SupportAssistServicesStatusCheck()
        {
            Logger.Debug(">> SupportAssistServicesStatusCheck");
            // Requires OnStartPlugin to have assigned _selfDiagHelper.
            IEnumerable<ServiceController> servicesList = _selfDiagHelper.GetSupportAssistServicesStatus();

            // A null list from the helper is passed on as null rather than an empty dictionary, so
            // callers must test for it.
            if (servicesList == null)
            {
                return null;
            }

            // Each service becomes one entry keyed "<code> - <name> <success or failure text>",
            // with value true only when its status is Running. Any other status, such as Stopped
            // or StartPending, gives the failure text and false. ToDictionary throws
            // ArgumentException if two services produce the same key.
            return servicesList.ToDictionary(d =>
                d.Status == ServiceControllerStatus.Running ? $"{GetMessageCodeToDisplayInUserMessage(d.ServiceName, d.Status == ServiceControllerStatus.Running)} - {d.ServiceName} {SelfDiagnosisConstants.ServiceCommonSuccess}"
                : $"{GetMessageCodeToDisplayInUserMessage(d.ServiceName, d.Status == ServiceControllerStatus.Running)} - {d.ServiceName} {SelfDiagnosisConstants.ServiceCommonFailure}",
                                d => d.Status == ServiceControllerStatus.Running);
        }

        /// <summary>
        /// Check for site configuration settings
        /// </summary>
        public Dictionary<string, bool> SiteConfigurationCheck()
        {
            // This and the checks below are pass-throughs: the helper builds the dictionary, and a
            // null result or an exception from it reaches the caller unchanged.
            Logger.Debug(">> SiteConfigurationCheck");
            return _selfDiagHelper.SiteConfigurationCheck();
        }

        /// <summary>
        /// Check for last heartbeat status
        /// </summary>
        public Dictionary<string, bool> LastHeartBeatCheck()
        {
            Logger.Debug(">> LastHeartBeatCheck");
            return _selfDiagHelper.LastHeartBeatCheck();
        }

        /// <summary>
        /// Check for supportassist ports availability
        /// </summary>
        public Dictionary<string, bool> PortsAvailabilityCheck()
        {
            Logger.Debug(">> PortsAvailabilityCheck");
            return _selfDiagHelper.PortsAvailabilityCheck();
        }

        /// <summary>
        /// CRM Server Connectivity check
        /// </summary>
        public Dictionary<string, bool> CRMServerConnectivityCheck()
        {
            Logger.Debug(">> CRMServerConnectivityCheck");
            return _selfDiagHelper.CRMServerConnectivityCheck();
        }

        /// <summary>
        /// Check for upload file click stream url connectivity
        /// </summary>
        public Dictionary<string, bool> FileUploadClickStreamUrlConnectivityCheck()
        {
            Logger.Debug(">> FileUploadClickStreamUrlConnectivityCheck");
            return _selfDiagHelper.FileUploadClickStreamUrlConnectivityCheck();
        }

        /// <summary>
        /// Check for upload file collection url connectivity
        /// </summary>
        public Dictionary<string, bool> FileUploadCollectionUrlConnectivityCheck()
        {
            Logger.Debug(">> FileUploadCollectionUrlConnectivityCheck");
            return _selfDiagHelper.FileUploadCollectionUrlConnectivityCheck();
        }

        /// <summary>
        /// Check for ftp server connectivity
        /// </summary>
        public Dictionary<string, bool> FtpServerUrlConnectivityCheck()
        {
            Logger.Debug(">> FtpServerUrlConnectivityCheck");
            return _selfDiagHelper.FtpServerUrlConnectivityCheck();
        }

        /// <summary>
        /// Check for warranty connectivity check
        /// </summary>
        public Dictionary<string, bool> WarrantyUrlConnectivityCheck()
        {
            Logger.Debug(">> WarrantyUrlConnectivityCheck");
            return _selfDiagHelper.WarrantyUrlConnectivityCheck();
        }

        /// <summary>
        /// Check for satd connectivity check
        /// </summary>
        public Dictionary<string, bool> SATDAssetRegistrationUrlConnectivityCheck()
        {
            Logger.Debug(">> SATDAssetRegistrationUrlConnectivityCheck");
            return _selfDiagHelper.SATDAssetRegistrationUrlConnectivityCheck();
        }

        /// <summary>
        /// Check for Iot connectivity check
        /// </summary>
        public Dictionary<string, bool> IotConnectivityStatusCheck()
        {
            Logger.Debug(">> IotConnectivityStatusCheck");
            return _selfDiagHelper.IotConnectivityStatusCheck();
        }

        /// <summary>
        /// Get supportassist services for user facing message
        /// </summary>
        private static string GetMessageCodeToDisplayInUserMessage(string serviceName, bool isRunning)
        {
            // One of two tables is chosen by isRunning, so the same service maps to its success
            // code when running and its failure code otherwise. The tables are rebuilt on every
            // call.
            Dictionary<string, string> serviceCodeToDisplayInCli = isRunning
                ? new()
                {
                    { SelfDiagnosisConstants.TorritixClientManagementService.ToUpperInvariant(), SelfDiagnosisConstants.TorritixClientManagementSuccessMessageCode },
                    { SelfDiagnosisConstants.DDVRulesProcessorService.ToUpperInvariant(), SelfDiagnosisConstants.DDVRulesProcessorSuccessMessageCode },
                    { SelfDiagnosisConstants.DDVDataCollectorService.ToUpperInvariant(), SelfDiagnosisConstants.DDVDataCollectorSuccessMessageCode },
                    { SelfDiagnosisConstants.DDVCollectorSvcApiService.ToUpperInvariant(), SelfDiagnosisConstants.DDVCollectorSvcApiSuccessMessageCode },
                    { SelfDiagnosisConstants.TorritixTechHubService.ToUpperInvariant(), SelfDiagnosisConstants.TorritixTechHubSuccessMessageCode }
                }
                : new()
                {
                    { SelfDiagnosisConstants.TorritixClientManagementService.ToUpperInvariant(), SelfDiagnosisConstants.TorritixClientManagementFailureMessageCode },
                    { SelfDiagnosisConstants.DDVRulesProcessorService.ToUpperInvariant(), SelfDiagnosisConstants.DDVRulesProcessorFailureMessageCode },
                    { SelfDiagnosisConstants.DDVDataCollectorService.ToUpperInvariant(), SelfDiagnosisConstants.DDVDataCollectorFailureMessageCode },
                    { SelfDiagnosisConstants.DDVCollectorSvcApiService.ToUpperInvariant(), SelfDiagnosisConstants.DDVCollectorSvcApiFailureMessageCode },
                    { SelfDiagnosisConstants.TorritixTechHubService.ToUpperInvariant(), SelfDiagnosisConstants.TorritixTechHubFailureMessageCode }
                };

            // Keys were upper-cased above and the name is upper-cased here, so the match ignores
            // case; a name that differs from a constant only in letter case still finds its code.
            // A name matching none of the five entries yields "N/A".
            if (!serviceCodeToDisplayInCli.TryGetValue(serviceName.ToUpperInvariant(), out var serviceCode))
            {
                return "N/A";
            }

            return serviceCode;
        }
    }
}
