/*
 * Runs self-diagnosis checks for a Windows client and reports each result as a dictionary whose
 * single key is display text and whose value is the pass flag. The key text is a message code,
 * then the subject, then reachable or unreachable text. The data store, IoT, site configuration
 * and BIOS credential dependencies are fetched through the plugin resolver on every property read,
 * so PluginAgent must be set before the checks that use them run. The URL checks share two private
 * helpers: one tries ping and then an HTTP probe, the other uses HTTP only. The site configuration
 * check runs its prerequisites first, then listens for an error event while it syncs, and the
 * event handler can replace the stored error entry that a failed sync returns.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.Versioning;
using System.ServiceProcess;
using System.Threading.Tasks;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Interfaces;
using Torritix.SupportAssist.Client.AgentContracts;
using Torritix.SupportAssist.Client.DomainModel;
using Torritix.SupportAssist.Client.DomainModel.SiteConfiguration.Args;
using Torritix.SupportAssist.Client.Logger;
using Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Interface;
using Torritix.SupportAssist.Client.RestFramework;
using Torritix.SupportAssist.Client.ServiceRegistry;
using  Torritix.SupportAssist.Client.Utilities;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.PluginHelper
{
    /// <summary>
    /// The class uses ServiceController and ping, which are Windows-only APIs.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public class SelfDiagHelper : ISelfDiagHelper
    {
        /// <summary>
        /// Only membership is tested against this list. The order here does not decide which port
        /// gets reported.
        /// </summary>
        private readonly List<int> eSupportPorts = new List<int> { 8884, 8883, 8886, 8885 };
        /// <summary>
        /// The file is looked up in the folder that contains the executing assembly.
        /// </summary>
        private const string CertificateName = "SupportAssist.crt";

        private readonly IRestClient _restClient;
        private readonly ILogger Logger = LogManager.GetLogger(typeof(SelfDiagHelper));

        private readonly IPluginResolver PluginResolver;

        /// <summary>
        /// Holds the entry returned when the sync fails. It starts as the unknown-error entry, and
        /// OnSiteConfigurationError overwrites it with the mapped error code. Nothing sets it back
        /// to the unknown-error entry afterwards.
        /// </summary>
        private Dictionary<string, bool> siteConfigErrorResponse;

        public SelfDiagHelper(IPluginResolver pluginResolver, IRestClient restClient)
        {
            _restClient = restClient;
            PluginResolver = pluginResolver;
            // The default entry carries the unknown error code and is marked false.
            siteConfigErrorResponse = new()
            {
                { $"{SelfDiagnosisConstants.SiteConfigUnknownErrorMessageCode} - {SelfDiagnosisConstants.SiteConfigurations}: {SelfDiagnosisConstants.Unreachable}", false}
            };
        }
        #region Properties

        /// <summary>
        /// Must be assigned before any resolved dependency is read or any event is registered.
        /// Every private plugin property passes it to the resolver.
        /// </summary>
        public IAgent PluginAgent { get; set; }

        /// <summary>
        /// Resolved again on each read. The `as` cast turns a missing plugin or a wrong type into
        /// null.
        /// </summary>
        private ICentralDataStore CentralDataStore => PluginResolver.GetInternalPlugin(PluginAgent, typeof(ICentralDataStore)) as ICentralDataStore;
        
        private IIotPlugin IotPluginObj  => PluginResolver.GetInternalPlugin(PluginAgent, typeof(IIotPlugin)) as IIotPlugin;

        private ISiteConfigurationManager SiteConfigurationManager => PluginResolver.GetInternalPlugin(PluginAgent, typeof(ISiteConfigurationManager)) as ISiteConfigurationManager;
        private IBiosCredentialManager BiosCredentialManager => PluginResolver.GetInternalPlugin(PluginAgent, typeof(IBiosCredentialManager)) as IBiosCredentialManager;


        /// <summary>
        /// Ftp server URL
        /// </summary>
        public string FtpServerUrl { get; set; }

        /// <summary>
        /// File upload collection URL
        /// </summary>
        public string FileUploadCollectionUrl { get; set; }

        /// <summary>
        /// SATD Asset Registration URL
        /// </summary>
        public string SATDAssetRegistrationUrl { get; set; }

        /// <summary>
        /// File upload clickstream URL
        /// </summary>
        public string FileUploadClickStreamUrl { get; set; }

        /// <summary>
        /// Warranty Url
        /// </summary>
        public string WarrantyUrl { get; set; }

        /// <summary>
        /// Last heartbeat URL
        /// </summary>
        public string HeartbeatUrl { get; set; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Return status of SA Services status
        /// </summary>
        /// <returns>Service Status</returns>
        public IEnumerable<ServiceController> GetSupportAssistServicesStatus()
        {
            // Any exception from the service query is logged and turned into an empty list.
            // Callers therefore cannot tell a failure apart from having no matching services.
            try
            {
                // The service names are matched case-insensitively against each installed
                // service's ServiceName.
                var saServices = new List<string>
                {
                    SelfDiagnosisConstants.DDVDataCollectorService,
                    SelfDiagnosisConstants.DDVRulesProcessorService,
                    SelfDiagnosisConstants.DDVCollectorSvcApiService,
                    SelfDiagnosisConstants.TorritixClientManagementService,
                    SelfDiagnosisConstants.TorritixTechHubService
                };

                // GetServices is called inside the try. The Where filter is deferred, so it runs
                // only when the caller enumerates the result.
                return ServiceController.GetServices()
                    .Where(x => saServices
                    .Contains(x.ServiceName, StringComparer.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                Logger.Error($"Exception occurred in GetSupportAssistServicesStatus:{ex}");
                return new List<ServiceController>();
            }
        }
        /// <summary>
        /// The steps run in a fixed order: tenant id, then certificate, then event registration,
        /// then sync. A failed prerequisite returns its own entry before the event is registered or
        /// the sync is attempted.
        /// </summary>
        public Dictionary<string, bool> SiteConfigurationCheck()
        {
            Logger.Info("Starting Site Configuration Check.");
            // An empty dictionary from a prerequisite means it passed. Any entry is the failure to
            // report.
            var tenantIdErrorResponse = IsTenantIdPresent();
            if (tenantIdErrorResponse.Count != 0)
            {
                Logger.Warning("Tenant Id is empty.");
                return tenantIdErrorResponse;
            }

            var certificateErrorResponse = IsCertificateAvailable(CertificateName);            
            if (certificateErrorResponse.Count != 0)
            {
                Logger.Warning("Public certificate not available.");
                return certificateErrorResponse;
            }

            // Registering before the sync lets an error raised during the sync record its specific
            // code in siteConfigErrorResponse. The handler unregisters itself after one event, so
            // each call registers again.
            PluginAgent.RegisterForEvent(SiteConfigurationEvents.SiteConfigurationError.ToString(), OnSiteConfigurationError);

            Logger.Info("Attempting to Sync Site Configuration.");
            var syncSiteConfigStatus = SiteConfigurationManager.SyncSiteConfigurationAsync().GetAsyncResult(false);
            Logger.Info($"Self Diagnosis-Data returned from SiteConfiguration: {syncSiteConfigStatus}");

            // A true sync produces a reachable entry that carries the sync flag as its value.
            if (syncSiteConfigStatus)
            {
                return new Dictionary<string, bool>
                {
                    { $"{SelfDiagnosisConstants.SiteConfigReachableMessageCode} - {SelfDiagnosisConstants.SiteConfigurations}: {SelfDiagnosisConstants.Reachable}", syncSiteConfigStatus}
                };
            }
            // This holds the unknown-error entry unless an error event has replaced it with a
            // mapped code.
            return siteConfigErrorResponse;
        }

        /// <summary>
        /// FileUploadClickStreamUrlConnectivityCheck
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool>  FileUploadClickStreamUrlConnectivityCheck()
        {
            // The click stream check uses an HTTP POST probe only, with no ping.
            return UrlConnectionCheckUsingHttp( FileUploadClickStreamUrl, SelfDiagnosisConstants.ClickStreamReachableMessageCode, SelfDiagnosisConstants.ClickStreamUnreachableMessageCode, HttpMethod.Post);
        }

        /// <summary>
        /// FileUploadCollectionUrlConnectivityCheck
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool>  FileUploadCollectionUrlConnectivityCheck()
        {
            // The file upload collection check probes with an HTTP GET only.
            return UrlConnectionCheckUsingHttp( FileUploadCollectionUrl, SelfDiagnosisConstants.FileUploadServerReachableMessageCode, SelfDiagnosisConstants.FileUploadServerUnreachableMessageCode, HttpMethod.Get);
        }

        /// <summary>
        /// FtpServerUrlConnctivityCheck
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool>  FtpServerUrlConnectivityCheck()
        {
            // The FTP, warranty, registration and heartbeat checks try ping first. The HTTP probe
            // runs only if the ping fails.
            return UrlConnectionCheck( FtpServerUrl, SelfDiagnosisConstants.FtpServerReachableMessageCode, SelfDiagnosisConstants.FtpServerUnreachableMessageCode, HttpMethod.Get);
        }

        /// <summary>
        /// Warranty Url Connectivity Check
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool>  WarrantyUrlConnectivityCheck()
        {
            return UrlConnectionCheck( WarrantyUrl, SelfDiagnosisConstants.WarrantyReachableMessageCode, SelfDiagnosisConstants.WarrantyUnreachableMessageCode, HttpMethod.Get);
        }

        /// <summary>
        /// SATDAssetRegistrationUrlConnectivityCheck
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool>  SATDAssetRegistrationUrlConnectivityCheck()
        {
            // The registration endpoint is probed with PUT. The method matters only when the ping
            // fails.
            return UrlConnectionCheck( SATDAssetRegistrationUrl, SelfDiagnosisConstants.RegistrationApiReachableMessageCode, SelfDiagnosisConstants.RegistrationApiUnreachableMessageCode, HttpMethod.Put);
        }

        /// <summary>
        /// LastHeartBeatCheck
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool>  LastHeartBeatCheck()
        {
            return UrlConnectionCheck(HeartbeatUrl, SelfDiagnosisConstants.HeartbeatReachableMessageCode, SelfDiagnosisConstants.HeartbeatUnreachableMessageCode, HttpMethod.Post);
        }

        [ExcludeFromCodeCoverage(Justification = "Dependent on status of SA services")]
        public Dictionary<string, bool> PortsAvailabilityCheck()
        {
            // Both a service that is not running and a failed lookup skip the port scan. A failed
            // lookup yields an empty string, which is never equal to Running.
            string srvStatus = GetServiceRunningStatus();
            bool isEsupportportAvailable = false;
            int availablePort = 0;

            if (srvStatus != SelfDiagnosisConstants.Running)
            {
                Logger.Debug("SA ports not available");
                return new Dictionary<string, bool>
                 {
                     { (SelfDiagnosisConstants.PortsUnreachableMessageCode + " - " + SelfDiagnosisConstants.SAPortNotAvailable + ": " + SelfDiagnosisConstants.Unreachable),false }
                 };
            }

            // Both outputs are written through ref parameters. availablePort stays 0 when no
            // listener matches.
            IsPortsInUse(eSupportPorts, ref isEsupportportAvailable, ref availablePort);
            Logger.Info($"Self Diagnosis-SA port availability done for Esupportports is: {isEsupportportAvailable}");

            if (isEsupportportAvailable)
            {
                // The format template receives the single port that was found, for example 8884.
                return new Dictionary<string, bool>
               {
                    { SelfDiagnosisConstants.PortsReachableMessageCode + " - " + string.Format(SelfDiagnosisConstants.SAPortsAvailable, availablePort) + ": " + SelfDiagnosisConstants.Reachable, true }
               };
            }
            else
            {
                return new Dictionary<string, bool>
               {
                    { SelfDiagnosisConstants.PortsUnreachableMessageCode + " - " + SelfDiagnosisConstants.SAPortNotAvailable + ": "+ SelfDiagnosisConstants.Unreachable, false }
               };
            }
        }

        public Dictionary<string, bool> CRMServerConnectivityCheck()
        {
            // Blocks the calling thread until the asynchronous CRM connectivity test completes.
            var response = BiosCredentialManager.TestCrmConnectivityAsync().ConfigureAwait(false).GetAwaiter().GetResult();

            Logger.Info($"Self Diagnosis-OPM Server connectivity check status : {response}");

            // Both branches use the same CentralResourceManager subject. Only the message code,
            // the status text and the flag differ.
            if (response)
            {
                return new Dictionary<string, bool>
                {
                    { SelfDiagnosisConstants.CRMServerReachableMessageCode + " - " + SelfDiagnosisConstants.CentralResourceManager + ": " + SelfDiagnosisConstants.Reachable, response}
                };
            }
            else
            {
                return new Dictionary<string, bool>
                {
                    { SelfDiagnosisConstants.CRMServerUnreachableMessageCode + " - " + SelfDiagnosisConstants.CentralResourceManager + ": " + SelfDiagnosisConstants.Unreachable, response }
                };
            }
        }

        public Dictionary<string, bool> IotConnectivityStatusCheck()
        {
            // Stays empty when the IoT query fails, so callers receive no entry instead of a false
            // entry.
            var status = new Dictionary<string, bool>();

            try
            {
                // If the IoT plugin is not resolved, `?.` yields a null bool? and `.Value` throws
                // InvalidOperationException. The catch below handles it, so the result is the
                // empty dictionary.
                bool iotConnectionStatus = (IotPluginObj?.GetIotConnectionStatusAsync().ConfigureAwait(false).GetAwaiter().GetResult()).Value;
                // Unlike the URL checks, this key uses the common success and failure texts
                // instead of reachable and unreachable.
                var serviceStatus = iotConnectionStatus ? SelfDiagnosisConstants.ServiceCommonSuccess : SelfDiagnosisConstants.ServiceCommonFailure;
                var key = $"{SelfDiagnosisConstants.IotConnectionStatusIdMessageCode} - {SelfDiagnosisConstants.Iot} {serviceStatus}";
                status.Add(key, iotConnectionStatus);
            }
            catch (Exception ex)
            {
                Logger.Error("Error occured while invoking Get Iot connectivity status: " + ex.Message);
            }

            return status;
        }
        #endregion

        #region Private Methods
        [ExcludeFromCodeCoverage(Justification = "Unable to generate protocolError exception")]
        private bool CheckUrlStatus(string uri, HttpMethod httpMethod)
        {
            // Any of these codes proves a server answered, so the endpoint counts as reachable
            // even on an error status. For example, 404 returns true, while 403 is not listed and
            // returns false.
            var statusCodesList = new List<HttpStatusCode>() { HttpStatusCode.OK, HttpStatusCode.Unauthorized, HttpStatusCode.NotFound, HttpStatusCode.BadRequest, HttpStatusCode.InternalServerError };
            // An empty header dictionary is passed, so the probe carries no extra headers.
            var connectivityResponse = _restClient.CheckNetworkConnectivity(uri, httpMethod, new Dictionary<string, string>());

            if (connectivityResponse.IsSuccessStatusCode)
            {
                return true;
            }
            else if (connectivityResponse.StatusCode.HasValue)
            {
                return statusCodesList.Contains(connectivityResponse.StatusCode.Value);
            }
            return false;
        }

        /// <summary>
        /// Only the host part of the URL is pinged. Port, scheme and path are ignored.
        /// </summary>
        private bool CheckPing(string uri)
        {
            // A null or malformed URL makes the Uri constructor throw. That exception, like any
            // ping exception, is logged and reported as false.
            try
            {
                var uriResult = new Uri(uri);
                Ping pingSender = new Ping();
                // The null-conditional guards a null reply. Any status other than Success, such as
                // a timeout, gives false.
                if (pingSender.Send(uriResult.Host)?.Status == IPStatus.Success)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception while checking Url status: " + ex.Message);
            }
            return false;
        }
        private Dictionary<string, bool> UrlConnectionCheck(string uriInput, string messagecodeReachable, string messagecodeUnreachable, HttpMethod httpMethod)
        {
            bool isReachable = CheckPing(uriInput) || CheckUrlStatus(uriInput, httpMethod);
            Logger.Debug($"{uriInput} is reachable: {isReachable}");
            return new Dictionary<string, bool>
            {
                {$"{(isReachable ? messagecodeReachable : messagecodeUnreachable)} - {uriInput}: {(isReachable ? SelfDiagnosisConstants.Reachable : SelfDiagnosisConstants.Unreachable)}", isReachable}
            };
        }
        private Dictionary<string, bool> UrlConnectionCheckUsingHttp(string uriInput, string messagecodeReachable, string messagecodeUnreachable, HttpMethod httpMethod)
        {
            // Falls back to GET when no method is given. Every caller shown passes a method.
            httpMethod ??= HttpMethod.Get;
            bool isReachable = CheckUrlStatus(uriInput, httpMethod);
            Logger.Debug($"{uriInput} is reachable: {isReachable}");

            return new Dictionary<string, bool>
            {
                {$"{(isReachable ? messagecodeReachable : messagecodeUnreachable)} - {uriInput}: {(isReachable ? SelfDiagnosisConstants.Reachable : SelfDiagnosisConstants.Unreachable)}", isReachable}
            };
        }
        [ExcludeFromCodeCoverage(Justification = "Dependent on SA installed services")]
        private static string GetServiceRunningStatus()
        {
            try
            {
                // This reads the status of a single named service. Continue-pending, pause-pending
                // and any other state map to the generic status-change text.
                var status = new ServiceController(SelfDiagnosisConstants.ServiceName).Status;
                return status == ServiceControllerStatus.Running ? SelfDiagnosisConstants.Running :
                        status == ServiceControllerStatus.Stopped ? SelfDiagnosisConstants.Stopped :
                        status == ServiceControllerStatus.Paused ? SelfDiagnosisConstants.Paused :
                        status == ServiceControllerStatus.StopPending ? SelfDiagnosisConstants.Stopping :
                        status == ServiceControllerStatus.StartPending ? SelfDiagnosisConstants.Starting : SelfDiagnosisConstants.StatusChange;
            }
            catch (Exception)
            {
                // A missing service or access failure throws here, and the empty string makes the
                // caller report the ports as unavailable.
                return string.Empty;
            }
        }

        [ExcludeFromCodeCoverage(Justification = "Dependent on status of SA services")]
        private static void IsPortsInUse(List<int> ports, ref bool isEsupportportAvailable, ref int availablePort)
        {
            // Takes a snapshot of the TCP listeners at this moment. A port counts as available
            // when something is listening on it.
            var activeTcpListeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            isEsupportportAvailable = activeTcpListeners.Any(endPoint => ports.Contains(endPoint.Port));
            // First follows the order of the listener array, not the order of the port list. For
            // example, listeners on 8886 and then 8884 report 8886. Only one port is returned.
            availablePort = isEsupportportAvailable ? activeTcpListeners.First(endPoint => ports.Contains(endPoint.Port)).Port : 0;
        }

        /// <summary>
        /// Handler for Site Cosiguration Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSiteConfigurationError(object sender, EventManagerArgs e)
        {
            // Handles the site configuration error event that SiteConfigurationCheck subscribes to
            // before the sync.
            Logger.Info($"Event Triggered : {SiteConfigurationEvents.SiteConfigurationError}");

            //For expected tagtype SiteConfigurationErrorEventArgs
            if (e.Tag is not SiteConfigurationErrorEventArgs siteConfigArgs)
            {
                Logger.Error("Invalid SiteConfigurationErrorEventArgs.");
                return;
            }

            // Converts the error code into its message code. Any code not listed here falls back
            // to the unknown-error message code.
            var messageCode = siteConfigArgs.SiteConfigurationErrorCode switch
            {
                SiteConfigurationErrorCodes.CertificateInstallFailed => SelfDiagnosisConstants.SiteConfigCertificateInstallFailedMessageCode,
                SiteConfigurationErrorCodes.DomainValidationFailed => SelfDiagnosisConstants.SiteConfigUrlDomainValidationFailedMessageCode,
                SiteConfigurationErrorCodes.TagValidationFailed => SelfDiagnosisConstants.SiteConfigServiceTagValidationFailedMessageCode,
                SiteConfigurationErrorCodes.NoResponseFromAPI => SelfDiagnosisConstants.SiteConfigNoResponseFromAPIMessageCode,
                SiteConfigurationErrorCodes.ChecksumValidationFailed => SelfDiagnosisConstants.SiteConfigChecksumValidationFailedMessageCode,
                SiteConfigurationErrorCodes.NetworkFailure => SelfDiagnosisConstants.SiteConfigNetworkFailureMessageCode,
                SiteConfigurationErrorCodes.JWTFailure => SelfDiagnosisConstants.SiteConfigJWTFailureMessageCode,
                _ => SelfDiagnosisConstants.SiteConfigUnknownErrorMessageCode,
            };

            // Replaces the shared field, so any later read by SiteConfigurationCheck returns this
            // code instead of the unknown one.
            siteConfigErrorResponse = new Dictionary<string, bool>
            {
                { $"{messageCode} - {SelfDiagnosisConstants.SiteConfigurations}: {SelfDiagnosisConstants.Unreachable}", false}
            };
            // Unsubscribes after handling one valid event, so repeated checks do not stack
            // handlers once an event has arrived.
            PluginAgent.UnregisterForEvent(SiteConfigurationEvents.SiteConfigurationError.ToString(), OnSiteConfigurationError);
        }
        private Dictionary<string, bool> IsTenantIdPresent()
        {
            // Blocks on the registration lookup. Null details, or a null or whitespace
            // RegistrationId, are treated as a missing tenant id.
            var registrationDetails = CentralDataStore.GetRegistrationDetailsAsync().GetAsyncResult(false);
            if (string.IsNullOrWhiteSpace(registrationDetails?.RegistrationId))
            {
                Logger.Warning("Tenant Id is empty.");
                return new Dictionary<string, bool>
                {
                      { $"{SelfDiagnosisConstants.SiteConfigMissingTenantIdMessageCode} - {SelfDiagnosisConstants.SiteConfigurations}: {SelfDiagnosisConstants.Unreachable}", false}
                };
            }

            // An empty dictionary signals success to SiteConfigurationCheck, which tests Count.
            return new Dictionary<string, bool>();
        }

        private Dictionary<string, bool> IsCertificateAvailable(string certificateName)
        {
            // Location is the assembly file path, so its parent is the folder that holds the
            // assembly.
            var currentWorkingDirectory = new DirectoryInfo(Assembly.GetExecutingAssembly().Location).Parent;
            // Only the file's existence is checked. Its contents are not read or validated.
            if (!File.Exists(Path.Combine(currentWorkingDirectory.FullName, certificateName)))
            {
                Logger.Warning("Public certificate not available.");
                return new Dictionary<string, bool>
                {
                      { $"{SelfDiagnosisConstants.SiteConfigCertificateNotAvailableMessageCode} - {SelfDiagnosisConstants.SiteConfigurations}: {SelfDiagnosisConstants.Unreachable}", false}
                };
            }

            // An empty result means the certificate was found, and the caller continues to the
            // sync.
            return new Dictionary<string, bool>();
            
        }
        #endregion
    }

}
