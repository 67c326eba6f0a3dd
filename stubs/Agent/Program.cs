// The stand-in SupportAssist agent's start: loads the SelfDiagnosis plug-in as the agent does,
// runs every check of ISelfDiagnosis and prints each returned line with its pass or fail.
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Torritix.SupportAssist.Client.AgentContracts;
using Torritix.SupportAssist.Client.Plugin.SelfDiagnosis;

namespace Torritix.SupportAssist.Agent
{
    internal static class Program
    {
        private static void Main()
        {
            var settings = new ConfigurationBuilder().AddJsonFile("agentsettings.json").Build();
            ISelfDiagnosis plugin = new SelfDiagnosis(new Agent(settings));

            var info = plugin.GetAgentPluginInfo();
            Console.WriteLine($"{info.PluginName} {info.PluginVersion} {info.PluginGuid:B}: {info.PluginDescription}; state {info.PluginState}");
            Console.WriteLine($"Service type: {plugin.GetServiceTypeAsync().Result}");

            plugin.OnStartPlugin();
            var checks = new Func<Dictionary<string, bool>>[]
            {
                plugin.SupportAssistServicesStatusCheck,
                plugin.SiteConfigurationCheck,
                plugin.FtpServerUrlConnectivityCheck,
                plugin.FileUploadCollectionUrlConnectivityCheck,
                plugin.FileUploadClickStreamUrlConnectivityCheck,
                plugin.WarrantyUrlConnectivityCheck,
                plugin.SATDAssetRegistrationUrlConnectivityCheck,
                plugin.LastHeartBeatCheck,
                plugin.PortsAvailabilityCheck,
                plugin.CRMServerConnectivityCheck,
                plugin.IotConnectivityStatusCheck
            };
            foreach (var check in checks)
            {
                foreach (var line in check())
                {
                    Console.WriteLine($"{(line.Value ? "PASS" : "FAIL")}  {line.Key}");
                }
            }
            plugin.OnStopPlugin();
        }
    }
}
