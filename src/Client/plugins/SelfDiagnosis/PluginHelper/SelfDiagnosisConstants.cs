/*
 * Holds the fixed text and codes that self-diagnosis results are reported with: success and
 * failure messages, labels for checks and service states, the names of the services checked, and
 * short SD-prefixed message codes. Every member is a const, so C# copies each value into the
 * calling assemblies when they are built. Changing a value therefore needs those callers rebuilt
 * to take effect.
 */
using System;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.PluginHelper
{
    public static class SelfDiagnosisConstants
    {
        /// <summary>
        /// The message strings come in pairs: each Success constant here has a Failure text for the
        /// same check directly after it.
        /// </summary>
        public const string TestServiceSuccess = "TestService Connection successful.";
        public const string TestServiceFailure = "Unable to connect to Torritix due to temporary issues.Please ensure as per the deployment guide, ports and URLs are open and accessible at your end.";
        public const string NetworkConnectionSuccess = "Network Connection successful.";
        public const string NetworkConnectionFailure = "Unable to connect to Torritix. Check if the Internet Connection Settings in the configuration file are correct and then retry";
        public const string ServiceCommonSuccess = "service: Available.";
        public const string ServiceCommonFailure = "service: Unavailable.";
        public const string SiteConfigurations = "TechDirect Configuration";
        public const string Reachable = "Reachable.";
        public const string Unreachable = "Unreachable.";
        public const string ProcessHB = "Heartbeat";
        /// <summary>
        /// This is a format string with one placeholder, so string.Format(SAPortsAvailable, "8883")
        /// yields "Ports Available &lt;8883&gt;". SAPortNotAvailable below spells its four ports
        /// out literally instead.
        /// </summary>
        public const string SAPortsAvailable = @"Ports Available <{0}>";
        public const string SAPortNotAvailable = "Ports <8884/8883/8886/8885>";
        /// <summary>
        /// There are six state labels, and all of them are single words except StatusChange, whose
        /// value "Status Changing" differs in wording from its name.
        /// </summary>
        public const string Running = "Running";
        public const string Stopped = "Stopped";
        public const string Paused = "Paused";
        public const string Stopping = "Stopping";
        public const string Starting = "Starting";
        public const string StatusChange = "Status Changing";
        public const string ServiceName = "SupportAssistAgent";
        public const string ServiceDetailsUnavailable = ": N/A";
        public const string CentralResourceManager = "Central Resource Manager";
        public const string Iot = "Remote Action";

        /// <summary>
        /// Each of these five service names has its own success and failure code pair below; for
        /// example, DDVRulesProcessorService goes with SD2001 and SD2002.
        /// </summary>
        public const string DDVDataCollectorService = "DDVDATACollector";
        public const string DDVRulesProcessorService = "DDVRulesProcessor";
        public const string DDVCollectorSvcApiService = "DDVCollectorSVCAPi";
        public const string TorritixClientManagementService = "TorritixClientManagementService";
        public const string TorritixTechHubService = "TorritixTechHub";

        /// <summary>
        /// Each failure code is its success code plus one, so SD1001 pairs with SD1002. The leading
        /// digit groups codes by area: 1 for client management, 2 for the DDV services, 4 for the
        /// tech hub, 9 for reachability checks and 5 for site configuration and remote action.
        /// </summary>
        public const string TorritixClientManagementSuccessMessageCode = "SD1001";
        public const string TorritixClientManagementFailureMessageCode = "SD1002";

        public const string DDVRulesProcessorSuccessMessageCode = "SD2001";
        public const string DDVRulesProcessorFailureMessageCode = "SD2002";

        public const string DDVDataCollectorSuccessMessageCode = "SD2003";
        public const string DDVDataCollectorFailureMessageCode = "SD2004";

        public const string DDVCollectorSvcApiSuccessMessageCode = "SD2005";
        public const string DDVCollectorSvcApiFailureMessageCode = "SD2006";

        public const string TorritixTechHubSuccessMessageCode = "SD4001";
        public const string TorritixTechHubFailureMessageCode = "SD4002";

        public const string FtpServerReachableMessageCode = "SD9101";
        public const string FtpServerUnreachableMessageCode = "SD9102";

        public const string TorritixConnectReachableMessageCode = "SD9103";
        public const string TorritixConnectUnreachableMessageCode = "SD9104";
        
        public const string FileUploadServerReachableMessageCode = "SD9105";
        public const string FileUploadServerUnreachableMessageCode = "SD9106";

        public const string HeartbeatReachableMessageCode = "SD9201";
        public const string HeartbeatUnreachableMessageCode = "SD9202";

        public const string RegistrationApiReachableMessageCode = "SD9203";
        public const string RegistrationApiUnreachableMessageCode = "SD9204";

        public const string InternetConnectionReachableMessageCode = "SD9205";
        public const string InternetConnectionUnreachableMessageCode = "SD9206";

        public const string ClickStreamReachableMessageCode = "SD9207";
        public const string ClickStreamUnreachableMessageCode = "SD9208";

        public const string WarrantyReachableMessageCode = "SD9209";
        public const string WarrantyUnreachableMessageCode = "SD9210";

        public const string PortsReachableMessageCode = "SD9301";
        public const string PortsUnreachableMessageCode = "SD9302";

        public const string CRMServerReachableMessageCode = "SD9303";
        public const string CRMServerUnreachableMessageCode = "SD9304";

        /// <summary>
        /// Site configuration has one success code, SD5001, followed by ten distinct failure
        /// reasons running from SD5002 to SD5011, rather than a single failure code.
        /// </summary>
        public const string SiteConfigReachableMessageCode = "SD5001";
        public const string SiteConfigUnknownErrorMessageCode = "SD5002";
        public const string SiteConfigUrlDomainValidationFailedMessageCode = "SD5003";
        public const string SiteConfigServiceTagValidationFailedMessageCode = "SD5004";
        public const string SiteConfigNetworkFailureMessageCode = "SD5005";
        public const string SiteConfigJWTFailureMessageCode = "SD5006";
        public const string SiteConfigCertificateInstallFailedMessageCode = "SD5007";
        public const string SiteConfigNoResponseFromAPIMessageCode = "SD5008";
        public const string SiteConfigChecksumValidationFailedMessageCode = "SD5009";
        public const string SiteConfigCertificateNotAvailableMessageCode = "SD5010";
        public const string SiteConfigMissingTenantIdMessageCode = "SD5011";
        /// <summary>
        /// The remote action status has a single code, SD5501, and no paired failure code.
        /// </summary>
        public const string IotConnectionStatusIdMessageCode = "SD5501";
    }
}
