namespace TalvoDex.Support
{
    /// <summary>
    /// The key data a SessionInfo holds; nothing reads or fills it.
    /// </summary>
    internal sealed class KeyData
    {
    }
}
