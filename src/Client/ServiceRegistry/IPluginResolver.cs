using System;
using Torritix.Client.Framework.Interfaces;

namespace Torritix.SupportAssist.Client.ServiceRegistry
{
    /// <summary>
    /// Finds the plug-ins loaded by the agent.
    /// </summary>
    public interface IPluginResolver
    {
        /// <summary>
        /// The plug-in loaded by the agent that publishes the given interface, or null.
        /// </summary>
        object GetInternalPlugin(IAgent agent, Type publishedInterface);
    }
}
