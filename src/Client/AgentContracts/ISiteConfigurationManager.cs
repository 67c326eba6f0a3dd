using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// Published interface of the site configuration plug-in.
    /// </summary>
    public interface ISiteConfigurationManager
    {
        /// <summary>
        /// Syncs the site configuration; false when it failed, after raising SiteConfigurationError.
        /// </summary>
        Task<bool> SyncSiteConfigurationAsync();
    }
}
