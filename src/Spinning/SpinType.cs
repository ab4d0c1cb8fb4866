using System;

namespace TalvoDex.Spinning
{
    /// <summary>
    /// Original is zero, so an unset SpinType means no spinning at all.
    /// </summary>
    public enum SpinType
    {
        /// <summary>
        /// Do not spin - leave a copy of the original
        /// </summary>
        Original,
        /// <summary>
        /// Spin the first word listed in each synonym group
        /// the same.
        /// </summary>
        FirstSynonym,
        /// <summary>
        /// Spin by randomly picking a
        /// synonym from each group.
        /// </summary>
        Random
    }


}
