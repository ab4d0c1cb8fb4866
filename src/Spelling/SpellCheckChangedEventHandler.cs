/*
 * Defines the callback shape for spell-check change events: a sender plus plain EventArgs.
 */
using System;

namespace TalvoDex.Spelling
{
    public delegate void SpellCheckChangedEventHandler(object sender, EventArgs e);

}
