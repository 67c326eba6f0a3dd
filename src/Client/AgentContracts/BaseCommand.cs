namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// Command notification sent by the agent to its plug-ins.
    /// </summary>
    public class BaseCommand
    {
    }
}
