namespace TalvoDex.Support
{
    internal sealed partial class StreamHelper
    {
    }
}
