// Stand-in for System.ServiceProcess.ServiceController, the Windows Service Control Manager,
// for builds off Windows. The installed services and their states are read from services.txt
// beside the program, one "Name Status" a line (Status: a ServiceControllerStatus name).
using System;
using System.IO;
using System.Linq;

namespace System.ServiceProcess
{
    /// <summary>
    /// State of a service.
    /// </summary>
    public enum ServiceControllerStatus
    {
        Stopped,
        StartPending,
        StopPending,
        Running,
        Paused
    }

    /// <summary>
    /// An installed service.
    /// </summary>
    public class ServiceController
    {
        private static readonly string ServicesFile = Path.Combine(AppContext.BaseDirectory, "services.txt");

        /// <summary>
        /// Refers to the service of that name.
        /// </summary>
        public ServiceController(string name)
        {
            ServiceName = name;
        }

        /// <summary>
        /// Name of the service.
        /// </summary>
        public string ServiceName { get; }

        /// <summary>
        /// Current state of the service; InvalidOperationException when no such service is installed.
        /// </summary>
        public ServiceControllerStatus Status
        {
            get
            {
                var service = ReadServices().FirstOrDefault(s => string.Equals(s[0], ServiceName, StringComparison.OrdinalIgnoreCase))
                    ?? throw new InvalidOperationException($"Service {ServiceName} is not installed.");
                return Enum.Parse<ServiceControllerStatus>(service[1], true);
            }
        }

        /// <summary>
        /// All installed services.
        /// </summary>
        public static ServiceController[] GetServices()
        {
            return ReadServices().Select(s => new ServiceController(s[0])).ToArray();
        }

        private static string[][] ReadServices()
        {
            return File.ReadLines(ServicesFile)
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Where(parts => parts.Length == 2)
                .ToArray();
        }
    }
}
