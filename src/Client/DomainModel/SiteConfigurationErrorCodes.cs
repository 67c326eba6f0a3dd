namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>
    /// Why a site configuration sync failed.
    /// </summary>
    public enum SiteConfigurationErrorCodes
    {
        CertificateInstallFailed,
        DomainValidationFailed,
        TagValidationFailed,
        NoResponseFromAPI,
        ChecksumValidationFailed,
        NetworkFailure,
        JWTFailure
    }
}
