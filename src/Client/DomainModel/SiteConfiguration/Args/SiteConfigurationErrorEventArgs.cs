using System;

namespace Torritix.SupportAssist.Client.DomainModel.SiteConfiguration.Args
{
    /// <summary>
    /// Tag of the SiteConfigurationError event.
    /// </summary>
    public class SiteConfigurationErrorEventArgs : EventArgs
    {
        /// <summary>
        /// Why the sync failed.
        /// </summary>
        public SiteConfigurationErrorCodes SiteConfigurationErrorCode { get; set; }
    }
}
