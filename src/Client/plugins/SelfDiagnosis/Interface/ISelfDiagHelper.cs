/*
 * Describes the self-diagnosis helper contract: the plugin agent and settable endpoint URLs, one
 * query for service controllers, and a set of checks that each return a Dictionary<string, bool>
 * pairing text keys with pass or fail flags.
 */
using System.Collections.Generic;
using System.ServiceProcess;
using Torritix.Client.Framework.Interfaces;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Interface
{
    public interface ISelfDiagHelper
    {
        IAgent PluginAgent { get; set; }

        string FtpServerUrl { get; set; }

        string FileUploadCollectionUrl { get; set; }

        string SATDAssetRegistrationUrl { get; set; }

        string FileUploadClickStreamUrl { get; set; }

        string HeartbeatUrl { get; set; }

        string WarrantyUrl { get; set; }

        /// <summary>
        /// Unlike the checks below, this returns ServiceController objects rather than flags, so
        /// callers read each service's status themselves.
        /// </summary>
        IEnumerable<ServiceController> GetSupportAssistServicesStatus();

        Dictionary<string, bool> SiteConfigurationCheck();

        Dictionary<string, bool> FileUploadClickStreamUrlConnectivityCheck();

        Dictionary<string, bool> FileUploadCollectionUrlConnectivityCheck();

        Dictionary<string, bool> FtpServerUrlConnectivityCheck();

        Dictionary<string, bool> WarrantyUrlConnectivityCheck();

        Dictionary<string, bool> SATDAssetRegistrationUrlConnectivityCheck();

        Dictionary<string, bool> LastHeartBeatCheck();

        Dictionary<string, bool> PortsAvailabilityCheck();

        Dictionary<string, bool> CRMServerConnectivityCheck();

        Dictionary<string, bool> IotConnectivityStatusCheck();
    }
}
