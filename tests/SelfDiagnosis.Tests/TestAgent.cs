using System;
using System.Collections.Generic;
using System.Linq;
using Torritix.Client.Framework.Common;
using Torritix.Client.Framework.Interfaces;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Tests
{
    /// <summary>
    /// Agent for tests: hands out the plug-ins it is given and raises events to their handlers.
    /// </summary>
    internal sealed class TestAgent : IAgent
    {
        private readonly Dictionary<string, EventHandler<EventManagerArgs>> _handlers = new();
        private readonly object[] _plugins;

        public TestAgent(params object[] plugins)
        {
            _plugins = plugins;
        }

        public void RegisterForEvent(string eventName, EventHandler<EventManagerArgs> handler)
        {
            _handlers[eventName] = _handlers.GetValueOrDefault(eventName) + handler;
        }

        public void UnregisterForEvent(string eventName, EventHandler<EventManagerArgs> handler)
        {
            _handlers[eventName] = _handlers.GetValueOrDefault(eventName) - handler;
        }

        public object GetPlugin(Type publishedInterface)
        {
            return _plugins.FirstOrDefault(publishedInterface.IsInstanceOfType);
        }
    }
}
