using System;

namespace TalvoDex.License
{
    /// <summary>
    /// What the licence server answered to a product key and e-mail address. The values are bit
    /// flags; the registration wizard routes on them in the order 1, 8, 4, 2, 16, and a result
    /// with none of these bits (None) means the key was refused.
    /// </summary>
    [Flags]
    public enum FetchLicenseResult
    {
        None = 0,
        Success = 1,
        ConnectionError = 2,
        FreeVoucherFailed = 4,
        FreeVoucher = 8,
        FullThesaurus = 16
    }

}
