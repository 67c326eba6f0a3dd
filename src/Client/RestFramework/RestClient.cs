/*
 * Probes a URI with one synchronous HTTP request over an HttpClient shared by all instances, and
 * reduces the result to a success flag and a status code; any exception is logged and yields a
 * default response.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Torritix.SupportAssist.Client.Logger;

namespace Torritix.SupportAssist.Client.RestFramework
{
    /// <summary>
    /// REST client over HttpClient.
    /// </summary>
    public class RestClient : IRestClient
    {
        private static readonly HttpClient HttpClient = new();
        private readonly ILogger Logger = LogManager.GetLogger(typeof(RestClient));

        /// <summary>
        /// Sends one request to the URI and tells how it was answered.
        /// </summary>
        public ConnectivityResponse CheckNetworkConnectivity(string uri, HttpMethod httpMethod, Dictionary<string, string> headers)
        {
            try
            {
                using var request = new HttpRequestMessage(httpMethod, uri);
                // A null headers dictionary throws here and ends in the catch below, which gives
                // the default response.
                foreach (var header in headers)
                {
                    // Headers that the request header collection refuses, such as content headers,
                    // are dropped without an error.
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using var response = HttpClient.Send(request);
                return new ConnectivityResponse { IsSuccessStatusCode = response.IsSuccessStatusCode, StatusCode = response.StatusCode };
            }
            catch (Exception ex)
            {
                Logger.Error($"No answer from {uri}: {ex.Message}");
                return new ConnectivityResponse();
            }
        }
    }
}
