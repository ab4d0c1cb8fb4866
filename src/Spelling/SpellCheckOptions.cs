/*
 * Holds spell-check options as bit flags that combine with bitwise OR; None means no option is
 * set.
 */
using System;

namespace TalvoDex.Spelling
{
    [Flags]
    public enum SpellCheckOptions
    {
        None = 0,
        LooseSuggestions = 1,
        ShowBadWords = 2,
        DontLimitResultSet = 4
    }

}
