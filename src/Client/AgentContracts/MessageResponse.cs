namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// Response notification sent by the agent to its plug-ins.
    /// </summary>
    public class MessageResponse
    {
    }
}
