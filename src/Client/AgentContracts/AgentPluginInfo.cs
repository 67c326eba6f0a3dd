using System;

namespace Torritix.SupportAssist.Client.AgentContracts
{
    /// <summary>
    /// What a plug-in tells the agent about itself.
    /// </summary>
    public class AgentPluginInfo
    {
        /// <summary>
        /// Plug-in name.
        /// </summary>
        public string PluginName { get; set; }

        /// <summary>
        /// Plug-in id.
        /// </summary>
        public Guid PluginGuid { get; set; }

        /// <summary>
        /// Plug-in version.
        /// </summary>
        public string PluginVersion { get; set; }

        /// <summary>
        /// What the plug-in does.
        /// </summary>
        public string PluginDescription { get; set; }

        /// <summary>
        /// Version of the plug-in API it implements.
        /// </summary>
        public string PluginApiVersion { get; set; }

        /// <summary>
        /// Whether the plug-in is enabled.
        /// </summary>
        public bool PluginEnabled { get; set; }

        /// <summary>
        /// Execution state of the plug-in.
        /// </summary>
        public string PluginState { get; set; }
    }
}
