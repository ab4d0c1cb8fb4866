/*
 * Declares the callback shape for license failure notices: a sender plus plain EventArgs.
 */
using System;

namespace TalvoDex.License
{
    public delegate void LicenseFailedEventHandler(object sender, EventArgs e);

}
