// Stand-in for Torritix.Client.Framework.Interfaces: IAgent, the SupportAssist agent as its
// plug-ins see it. Only the members the plug-in and its libraries use.
using System;
using Torritix.Client.Framework.Common;

namespace Torritix.Client.Framework.Interfaces
{
    /// <summary>
    /// The agent that hosts the plug-ins.
    /// </summary>
    public interface IAgent
    {
        /// <summary>
        /// Registers a handler for the named event.
        /// </summary>
        void RegisterForEvent(string eventName, EventHandler<EventManagerArgs> handler);

        /// <summary>
        /// Unregisters a handler of the named event.
        /// </summary>
        void UnregisterForEvent(string eventName, EventHandler<EventManagerArgs> handler);

        /// <summary>
        /// Returns the loaded plug-in that publishes the given interface, or null.
        /// </summary>
        object GetPlugin(Type publishedInterface);
    }
}
