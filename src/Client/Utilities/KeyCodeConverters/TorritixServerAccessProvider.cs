namespace Torritix.SupportAssist.Client.Utilities.KeyCodeConverters
{
    /// <summary>
    /// Keys for access to the Torritix servers.
    /// </summary>
    public static class TorritixServerAccessProvider
    {
        /// <summary>
        /// Key with which the server URLs in endPoints.json are encrypted.
        /// </summary>
        public const string AccessProviderKey = "Torritix-SupportAssist-ServerAccess";
    }
}
