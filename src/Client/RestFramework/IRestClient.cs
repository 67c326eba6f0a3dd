using System.Collections.Generic;
using System.Net.Http;

namespace Torritix.SupportAssist.Client.RestFramework
{
    /// <summary>
    /// REST client of the SupportAssist client.
    /// </summary>
    public interface IRestClient
    {
        /// <summary>
        /// Sends one request to the URI and tells how it was answered.
        /// </summary>
        ConnectivityResponse CheckNetworkConnectivity(string uri, HttpMethod httpMethod, Dictionary<string, string> headers);
    }
}
