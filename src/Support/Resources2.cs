namespace TalvoDex.Support
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal sealed class Resources2
    {
        private static System.Resources.ResourceManager resourceManager;
        private static System.Globalization.CultureInfo resourceCulture;

        internal Resources2()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    System.Resources.ResourceManager manager = new System.Resources.ResourceManager(ResourceStrings.GetLocalizedString(193), typeof(Resources2).Assembly);
                    resourceManager = manager;
                }
                return resourceManager;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
    }
}
