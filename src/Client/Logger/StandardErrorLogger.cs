/*
 * Turns each log call into one timestamped line on standard error; every level goes through Write,
 * so no level is filtered out.
 */
using System;

namespace Torritix.SupportAssist.Client.Logger
{
    /// <summary>
    /// Logger that writes a line (time, level, source, message) to standard error.
    /// </summary>
    internal sealed class StandardErrorLogger : ILogger
    {
        private readonly string _source;

        public StandardErrorLogger(string source)
        {
            _source = source;
        }

        public void Debug(string message) => Write("DEBUG", message);

        public void Info(string message) => Write("INFO", message);

        public void Warning(string message) => Write("WARN", message);

        public void Error(string message) => Write("ERROR", message);

        private void Write(string level, string message)
        {
            // The time is local, to the millisecond, with no time zone in the line.
            Console.Error.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {_source}: {message}");
        }
    }
}
