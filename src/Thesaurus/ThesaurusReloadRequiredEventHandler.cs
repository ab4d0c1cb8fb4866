/*
 * Callback shape, a sender plus plain EventArgs, for signalling that the thesaurus needs
 * reloading.
 */
using System;

namespace TalvoDex.Thesaurus
{
    public delegate void ThesaurusReloadRequiredEventHandler(object sender, EventArgs e);


}
