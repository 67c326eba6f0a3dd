using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// Published interface of the IoT (Remote Action) plug-in.
    /// </summary>
    public interface IIotPlugin
    {
        /// <summary>
        /// Whether the IoT connection is up.
        /// </summary>
        Task<bool> GetIotConnectionStatusAsync();
    }
}
