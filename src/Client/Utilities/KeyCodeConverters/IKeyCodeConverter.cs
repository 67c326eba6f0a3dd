namespace Torritix.SupportAssist.Client.Utilities.KeyCodeConverters
{
    /// <summary>
    /// Key code converter of the client.
    /// </summary>
    public interface IKeyCodeConverter
    {
    }
}
