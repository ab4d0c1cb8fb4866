/*
 * Callback shape, a sender plus plain EventArgs, for version-compromised notices.
 */
using System;

namespace TalvoDex.Thesaurus
{
    public delegate void VersionCompromisedEventHandler(object sender, EventArgs e);
}
