namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>
    /// Events raised by the site configuration plug-in.
    /// </summary>
    public enum SiteConfigurationEvents
    {
        SiteConfigurationError
    }
}
