using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// Published interface of the BIOS credential plug-in.
    /// </summary>
    public interface IBiosCredentialManager
    {
        /// <summary>
        /// Whether the Central Resource Manager server can be reached.
        /// </summary>
        Task<bool> TestCrmConnectivityAsync();
    }
}
