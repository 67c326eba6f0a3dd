namespace Torritix.SupportAssist.Client.DomainModel
{
    /// <summary>
    /// Registration of this client with its tenant.
    /// </summary>
    public class RegistrationDetails
    {
        /// <summary>
        /// Registration (tenant) id; empty when the client is not registered.
        /// </summary>
        public string RegistrationId { get; set; }
    }
}
