// Stand-in for the SupportAssist agent, the host program that loads the plug-ins: it raises
// events to the handlers registered for them and hands out the internal plug-ins that
// SelfDiagnosis asks for, working from the agent's settings.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Interfaces;

namespace Torritix.SupportAssist.Agent
{
    /// <summary>
    /// The agent as its plug-ins see it.
    /// </summary>
    public sealed class Agent : IAgent
    {
        private readonly Dictionary<string, EventHandler<EventManagerArgs>> _handlers = new();
        private readonly object[] _plugins;

        /// <summary>
        /// Loads the internal plug-ins with the given settings.
        /// </summary>
        public Agent(IConfiguration settings)
        {
            _plugins = new object[]
            {
                new CentralDataStore(settings["RegistrationId"]),
                new SiteConfigurationManager(this, settings["SiteConfigurationUrl"]),
                new BiosCredentialManager(settings["CrmUrl"]),
                new IotPlugin(settings["IotHost"], int.Parse(settings["IotPort"]))
            };
        }

        /// <summary>
        /// Registers a handler for the named event.
        /// </summary>
        public void RegisterForEvent(string eventName, EventHandler<EventManagerArgs> handler)
        {
            _handlers[eventName] = _handlers.GetValueOrDefault(eventName) + handler;
        }

        /// <summary>
        /// Unregisters a handler of the named event.
        /// </summary>
        public void UnregisterForEvent(string eventName, EventHandler<EventManagerArgs> handler)
        {
            _handlers[eventName] = _handlers.GetValueOrDefault(eventName) - handler;
        }

        /// <summary>
        /// Raises the named event to its handlers, one after the other, with the given payload.
        /// </summary>
        public void RaiseEvent(string eventName, object tag)
        {
            _handlers.GetValueOrDefault(eventName)?.Invoke(this, new EventManagerArgs { Tag = tag });
        }

        /// <summary>
        /// Returns the loaded plug-in that publishes the given interface, or null.
        /// </summary>
        public object GetPlugin(Type publishedInterface)
        {
            return _plugins.FirstOrDefault(publishedInterface.IsInstanceOfType);
        }
    }
}
