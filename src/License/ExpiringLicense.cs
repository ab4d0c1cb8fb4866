using System;

namespace TalvoDex
{
    /// <summary>
    /// The licence the licence manager holds: a granted licence together with the date it runs
    /// out.
    /// </summary>
    internal sealed class ExpiringLicense : TalvoDex.License.CustomCryptoLicense
    {
        internal ExpiringLicense(string terms) : base(terms)
        {
        }

        /// <summary>
        /// The expiry date; DateTime.MinValue when the terms were not valid, so such a licence is
        /// already expired.
        /// </summary>
        internal DateTime pnz
        {
            get
            {
                return expires;
            }
        }
    }

    /// <summary>
    /// The level a licence was granted at.
    /// </summary>
    internal enum LicenseLevel
    {
        Evaluation = 0,
        Full = 1
    }

}
