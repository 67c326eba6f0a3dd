using System.Threading.Tasks;
using Torritix.SupportAssist.Client.DomainModel;

namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// Published interface of the central data store plug-in.
    /// </summary>
    public interface ICentralDataStore
    {
        /// <summary>
        /// Registration details of this client.
        /// </summary>
        Task<RegistrationDetails> GetRegistrationDetailsAsync();
    }
}
