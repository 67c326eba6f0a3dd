namespace Torritix.SupportAssist.Client.Utilities.KeyCodeConverters
{
    /// <summary>
    /// Key code converter of the client.
    /// </summary>
    public class KeyCodeConverter : IKeyCodeConverter
    {
    }
}
