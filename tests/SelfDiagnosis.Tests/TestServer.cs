using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis.Tests
{
    /// <summary>
    /// HTTP server on a free loopback port that answers every request with one status until it is disposed.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener _listener = new();

        public TestServer(HttpStatusCode status)
        {
            // The port is free when picked, but another process may bind it before Start, which
            // then throws.
            Url = $"http://127.0.0.1:{FreePort()}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // Closing the listener ends IsListening. A pending GetContextAsync then fails, and
            // that fault stays inside this discarded task.
            _ = Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    // Every request gets the same status and an empty body, whatever its method or
                    // path.
                    context.Response.StatusCode = (int)status;
                    context.Response.Close();
                }
            });
        }

        public string Url { get; }

        /// <summary>
        /// A loopback port that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            // Port 0 lets the system pick. The listener stops before returning, so the port is
            // only likely to still be free when used.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
