namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Interface
{
    public interface ISelfDiagnosisKeyProvider
    {
        /// <summary>
        /// To fetch plugin AccessProviderKey value
        /// </summary>
        /// <returns></returns>
        string GetAccessProviderKey();
    }
}
