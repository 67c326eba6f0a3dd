using Microsoft.Extensions.DependencyInjection;

namespace Torritix.SupportAssist.Client.RestFramework
{
    /// <summary>
    /// Registers the REST client.
    /// </summary>
    public static class RestClientServiceCollectionExtensions
    {
        /// <summary>
        /// Registers IRestClient as a singleton.
        /// </summary>
        public static IServiceCollection AddRestClient(this IServiceCollection services)
        {
            return services.AddSingleton<IRestClient, RestClient>();
        }
    }
}
