using System;

namespace Torritix.SupportAssist.Client.Logger
{
    /// <summary>
    /// Hands out loggers.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Logger whose lines name the given type, or the given name where one is passed.
        /// </summary>
        public static ILogger GetLogger(Type type, string name = null)
        {
            return new StandardErrorLogger(name ?? type.Name);
        }
    }
}
