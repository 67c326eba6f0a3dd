using System.Net;

namespace Torritix.SupportAssist.Client.RestFramework
{
    /// <summary>
    /// How a request was answered.
    /// </summary>
    public class ConnectivityResponse
    {
        /// <summary>
        /// Whether the answer had a success status.
        /// </summary>
        public bool IsSuccessStatusCode { get; set; }

        /// <summary>
        /// Status of the answer; null when no HTTP answer came.
        /// </summary>
        public HttpStatusCode? StatusCode { get; set; }
    }
}
