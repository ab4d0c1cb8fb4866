/*
 * Supplies a caption that is looked up in the localized resource strings each time it is read.
 */
namespace TalvoDex.Support
{
    internal sealed class ProductStrings
    {
        private SessionInfo session;
        public ProductStrings()
        {
        }

        internal string Caption
        {
            get { return ResourceStrings.GetLocalizedString(100217); }
        }
    }
}
