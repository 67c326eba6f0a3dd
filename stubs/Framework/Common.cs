// Stand-in for Torritix.Client.Framework.Common, part of the Torritix client framework
// that the SupportAssist agent provides to its plug-ins. Only the members the plug-in uses.
using System;

namespace Torritix.Client.Framework.Common
{
    /// <summary>
    /// Execution state of a plug-in inside the agent.
    /// </summary>
    public enum EPluginExecutionState
    {
        Created,
        Started
    }

    /// <summary>
    /// Arguments of an event raised through the agent; Tag carries the event's payload.
    /// </summary>
    public class EventManagerArgs : EventArgs
    {
        /// <summary>
        /// Payload of the event.
        /// </summary>
        public object Tag { get; set; }
    }
}
