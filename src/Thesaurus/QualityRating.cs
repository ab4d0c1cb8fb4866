/*
 * Each rating is its own bit, so one mask can select several ratings at once, while None sets no
 * bit.
 */
using System;

namespace TalvoDex.Thesaurus
{
    [Flags]
    public enum QualityRating
    {
        Favorite = 1024,
        Local = 512,
        Best = 256,
        Better = 128,
        Good = 64,
        Average = 32,
        All = 16,
        Deleted = 8,
        Hated = 4, 
        None = 0
    }
}
