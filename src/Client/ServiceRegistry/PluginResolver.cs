using System;
using Torritix.Client.Framework.Interfaces;
using Torritix.SupportAssist.Client.Logger;

namespace Torritix.SupportAssist.Client.ServiceRegistry
{
    /// <summary>
    /// Asks the agent for the loaded plug-in that publishes an interface.
    /// </summary>
    public class PluginResolver : IPluginResolver
    {
        private readonly ILogger Logger = LogManager.GetLogger(typeof(PluginResolver));

        /// <summary>
        /// The plug-in loaded by the agent that publishes the given interface, or null.
        /// </summary>
        public object GetInternalPlugin(IAgent agent, Type publishedInterface)
        {
            var plugin = agent.GetPlugin(publishedInterface);
            if (plugin == null)
            {
                Logger.Warning($"No loaded plugin publishes {publishedInterface.Name}");
            }
            return plugin;
        }
    }
}
