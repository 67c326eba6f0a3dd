/*
 * Holds one process-wide dependency-injection container for the self-diagnosis plugin and builds
 * it lazily on first access. InitializeDependencies registers configuration, key conversion,
 * encryption, plugin resolution, the key provider, the helper and a REST client, then builds and
 * caches the provider under a lock. Configuration is read from endPoints.json the first time it is
 * needed, and SelfDiagnosis.OnStartPlugin resolves its services from the cached provider.
 */
using Torritix.SupportAssist.Client.RestFramework;
using Torritix.SupportAssist.Client.SecurityHelper;
using Torritix.SupportAssist.Client.ServiceRegistry;
using Torritix.SupportAssist.Client.Utilities.KeyCodeConverters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Runtime.Versioning;

namespace Torritix.SupportAssist.Client.Plugin.SelfDiagnosis
{
    [SupportedOSPlatform("windows")]
    public static class SelfDiagnosisDependencyResolver
    {
        private static readonly object _syncObject = new();

        /// <summary>
        /// Single resolve service built for all dependencies for SelfDiagPlugin
        /// </summary>
        private static readonly ServiceCollection ServiceRegistryCollections = new();

        /// <summary>
        /// Service provider
        /// </summary>
        private static IServiceProvider serviceProvider;
        private static IConfigurationRoot _configuration;

        // Load configuration  
        public static IConfigurationRoot Configuration
        {
            get
            {
                // AddJsonFile without an optional flag requires endPoints.json to exist, and Build
                // throws if it is missing. _configuration then stays null, so the next read tries
                // again.
                if (_configuration == null)
                {
                    var builder = new ConfigurationBuilder()
                    .AddJsonFile("endPoints.json");
                    _configuration = builder.Build();
                }
                return _configuration;
            }
        }

        public static IServiceProvider InitializeDependencies
        {
            get
            {
                lock (_syncObject)
                {
                    // Every later access returns the cached provider. The registrations therefore
                    // run once, and each singleton, including the helper, is shared by all
                    // callers.
                    if (serviceProvider != null)
                    {
                        return serviceProvider;
                    }
                    //Register configuration
                    ServiceRegistryCollections.AddSingleton<IConfigurationRoot>(Configuration);
                    //Register key code converter
                    ServiceRegistryCollections.AddSingleton<IKeyCodeConverter, KeyCodeConverter>();
                    //Register encryption and decryption
                    ServiceRegistryCollections.AddSingleton<IEncryptionDecryption, EncryptionDecryption>();
                    //Register plugin resolver
                    ServiceRegistryCollections.AddSingleton<IPluginResolver, PluginResolver>();
                    //Register self diagnosis key provider
                    ServiceRegistryCollections.AddSingleton<Interface.ISelfDiagnosisKeyProvider, PluginHelper.SelfDiagnosisKeyProvider>();
                    //Register self diagnosis helper
                    ServiceRegistryCollections.AddSingleton<Interface.ISelfDiagHelper, PluginHelper.SelfDiagHelper>();
                    //Register rest client
                    ServiceRegistryCollections.AddRestClient();

                    // Built only after every registration is added. If this throws,
                    // serviceProvider stays null and the next access adds the registrations to the
                    // same collection again.
                    serviceProvider = ServiceRegistryCollections.BuildServiceProvider();

                    return serviceProvider;
                }
            }
        }
    }
}
