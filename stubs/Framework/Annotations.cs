// Stand-in for Torritix.Client.Framework.Common.Annotations, the attributes with which a plug-in
// describes itself to the SupportAssist agent. Only the members the plug-in sets.
using System;

namespace Torritix.Client.Framework.Common.Annotations
{
    /// <summary>
    /// Identity of a plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginAttribute : Attribute
    {
        /// <summary>
        /// Names a plug-in by its id and name.
        /// </summary>
        public PluginAttribute(string id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Plug-in id.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Plug-in name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Plug-in version.
        /// </summary>
        public string Version { get; set; }
    }

    /// <summary>
    /// Description of a plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DescriptorAttribute : Attribute
    {
        /// <summary>
        /// What the plug-in does.
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// Publisher of a plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PublisherAttribute : Attribute
    {
        /// <summary>
        /// Publisher name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Publisher web site.
        /// </summary>
        public string Website { get; set; }

        /// <summary>
        /// Publisher support.
        /// </summary>
        public string Support { get; set; }
    }

    /// <summary>
    /// Interface through which the agent and other plug-ins reach a plug-in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class PublishedInterfaceAttribute : Attribute
    {
        /// <summary>
        /// Names the published interface.
        /// </summary>
        public PublishedInterfaceAttribute(Type interfaceType)
        {
            InterfaceType = interfaceType;
        }

        /// <summary>
        /// The published interface.
        /// </summary>
        public Type InterfaceType { get; }
    }

    /// <summary>
    /// Plug-in that must be loaded before this one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class PluginRequiresAttribute : Attribute
    {
        /// <summary>
        /// Id of the required plug-in.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Version of the required plug-in.
        /// </summary>
        public string Version { get; set; }
    }
}
