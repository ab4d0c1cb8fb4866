using System;
using System.Globalization;

namespace TalvoDex.License
{
    /// <summary>
    /// A licence as the licence server granted it for a product key. The terms come from the
    /// server's answer only; nothing here makes or accepts a key on its own.
    /// Terms are "level|activated|subscription|evaluation|expiry" with 0/1 flags and the expiry
    /// as yyyy-MM-dd; anything that does not parse leaves the licence invalid.
    /// </summary>
    internal class CustomCryptoLicense
    {
        private bool isValid;

        private bool isActivated;

        private bool isSubscription;

        private bool isEvaluation;

        private LicenseLevel level;

        protected DateTime expires = DateTime.MinValue;

        internal CustomCryptoLicense(string terms)
        {
            if (string.IsNullOrEmpty(terms))
            {
                return;
            }
            string[] parts = terms.Split('|');
            int levelValue;
            if (parts.Length != 5 || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out levelValue)
                || !Enum.IsDefined(typeof(LicenseLevel), levelValue)
                || !DateTime.TryParseExact(parts[4], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out expires))
            {
                expires = DateTime.MinValue;
                return;
            }
            level = (LicenseLevel)levelValue;
            isActivated = parts[1] == "1";
            isSubscription = parts[2] == "1";
            isEvaluation = parts[3] == "1";
            isValid = true;
        }

        /// <summary>
        /// The level the licence was granted at.
        /// </summary>
        internal LicenseLevel pok
        {
            get
            {
                return level;
            }
        }

        /// <summary>
        /// True when the server's terms were complete and well formed.
        /// </summary>
        internal bool __n2b4c342f5433ebe591a1da77()
        {
            return isValid;
        }

        /// <summary>
        /// True when the licence is activated for this machine.
        /// </summary>
        internal bool dtn()
        {
            return isValid && isActivated;
        }

        /// <summary>
        /// True for an evaluation licence.
        /// </summary>
        internal bool dto()
        {
            return isValid && isEvaluation;
        }

        /// <summary>
        /// True for a subscription licence, whose authentication runs out at the expiry date.
        /// </summary>
        internal bool dtr()
        {
            return isValid && isSubscription;
        }
    }

}
