/*
 * Callback shape, a sender plus plain EventArgs, for signalling that the thesaurus was updated.
 */
using System;

namespace TalvoDex.Thesaurus
{
    public delegate void ThesaurusUpdatedEventHandler(object sender, EventArgs e);
}
