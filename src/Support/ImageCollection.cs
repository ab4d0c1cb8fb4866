/*
 * A named list type for System.Drawing images, with no added behaviour.
 */
using System.Collections.Generic;

namespace TalvoDex.Support
{
    sealed class ImageCollection : List<System.Drawing.Image>
    {
        public ImageCollection()
            : base()
        {
        }
    }
}
