using System;

namespace TalvoDex.License
{
    /// <summary>
    /// Raised when the authentication of a subscription licence has run out. Like
    /// LicenseFailedEventHandler it carries plain EventArgs.
    /// </summary>
    public delegate void AuthenticationExpiredEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Raised when the period of an evaluation licence has run out.
    /// </summary>
    public delegate void EvaluationExpiredEventHandler(object sender, EventArgs e);

}
