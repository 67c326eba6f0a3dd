namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// Service types of the SupportAssist plug-ins.
    /// </summary>
    public enum EServiceType
    {
        SelfDiagnosis
    }
}
