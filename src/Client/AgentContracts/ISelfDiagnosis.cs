/*
 * Declares what the host can ask of the SelfDiagnosis plug-in: its state and info, two NotifyAsync
 * overloads for incoming commands and responses, start and stop hooks, and eleven synchronous
 * checks that each return a map of lines to pass flags.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Torritix.Client.Framework.Common;

namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// Published interface of the SelfDiagnosis plug-in: its lifecycle and its checks.
    /// Each check returns user-facing lines, each with whether it passed.
    /// </summary>
    public interface ISelfDiagnosis
    {
        EPluginExecutionState PluginState { get; }

        AgentPluginInfo GetAgentPluginInfo();

        /// <summary>
        /// EServiceType declares only the SelfDiagnosis member.
        /// </summary>
        Task<EServiceType> GetServiceTypeAsync();

        Task NotifyAsync(BaseCommand eventMessage);

        Task NotifyAsync(MessageResponse eventMessage);

        void OnStartPlugin();

        void OnStopPlugin();

        /// <summary>
        /// The keys are the user-facing lines, so one check can hold a given line only once, and a
        /// false value marks that line as failed.
        /// </summary>
        Dictionary<string, bool> SupportAssistServicesStatusCheck();

        Dictionary<string, bool> SiteConfigurationCheck();

        Dictionary<string, bool> LastHeartBeatCheck();

        Dictionary<string, bool> PortsAvailabilityCheck();

        Dictionary<string, bool> CRMServerConnectivityCheck();

        Dictionary<string, bool> FileUploadClickStreamUrlConnectivityCheck();

        Dictionary<string, bool> FileUploadCollectionUrlConnectivityCheck();

        Dictionary<string, bool> FtpServerUrlConnectivityCheck();

        Dictionary<string, bool> WarrantyUrlConnectivityCheck();

        Dictionary<string, bool> SATDAssetRegistrationUrlConnectivityCheck();

        Dictionary<string, bool> IotConnectivityStatusCheck();
    }
}
