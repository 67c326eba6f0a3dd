/*
 * Supplies the plugin's access provider key by returning a static value from
 * Utilities.KeyCodeConverters, and is marked as supported on Windows only.
 */
using System.Runtime.Versioning;
using Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Interface;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.PluginHelper
{
    [SupportedOSPlatform("windows")]
    public sealed class SelfDiagnosisKeyProvider : ISelfDiagnosisKeyProvider
    {
        public string GetAccessProviderKey()
        {
            return Utilities.KeyCodeConverters.TorritixServerAccessProvider.AccessProviderKey;
        }
    }
}
