using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace TalvoDex.Support
{
	internal static partial class LicenseManager
	{
		private static readonly string messageText1 = ResourceStrings.GetLocalizedString(88229);

		private static readonly string messageText2 = ResourceStrings.GetLocalizedString(88599);

		private static readonly string messageText3 = ResourceStrings.GetLocalizedString(88670);

		private static readonly string messageText4 = ResourceStrings.GetLocalizedString(88727);

		/// <summary>
		/// These flags are volatile so that reads on other threads see the latest value without
		/// taking a lock; isRegistered has no such guarantee.
		/// </summary>
		private static volatile bool isEnabled = true;

		private static volatile bool isBlocked = false;

		private static volatile bool isEvaluating = false;

		private static bool isRegistered = false;

		private static DateTime lastCheck = DateTime.MinValue;

		private static TalvoDex.License.CustomCryptoLicense license;

		private static TalvoDex.License.CustomCryptoLicense backupLicense;

		private static TalvoDex.frmMain mainForm;

		private static volatile bool isLocked;

		private static string statusMessage;

		public static volatile bool isReady;

		/// <summary>
		/// Each handler field starts out holding this class's own handler, so it is never null when
		/// invoked and that handler always runs before any subscriber added later.
		/// </summary>
		private static TalvoDex.License.AuthenticationExpiredEventHandler authenticationExpiredHandler = new TalvoDex.License.AuthenticationExpiredEventHandler(OnAuthenticationExpired);

		private static TalvoDex.License.EvaluationExpiredEventHandler evaluationExpiredHandler = new TalvoDex.License.EvaluationExpiredEventHandler(OnEvaluationExpired);

		private static TalvoDex.License.LicenseFailedEventHandler licenseFailedHandler = new TalvoDex.License.LicenseFailedEventHandler(OnLicenseFailed);

		public static event TalvoDex.License.AuthenticationExpiredEventHandler AuthenticationExpired
		{
			// Synchronized on a static accessor locks on the type itself, so concurrent add and
			// remove on any of these events run one at a time and no subscription is lost.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				authenticationExpiredHandler = (TalvoDex.License.AuthenticationExpiredEventHandler)Delegate.Combine(authenticationExpiredHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				authenticationExpiredHandler = (TalvoDex.License.AuthenticationExpiredEventHandler)Delegate.Remove(authenticationExpiredHandler, value);
			}
		}

		public static event TalvoDex.License.EvaluationExpiredEventHandler EvaluationExpired
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				evaluationExpiredHandler = (TalvoDex.License.EvaluationExpiredEventHandler)Delegate.Combine(evaluationExpiredHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				evaluationExpiredHandler = (TalvoDex.License.EvaluationExpiredEventHandler)Delegate.Remove(evaluationExpiredHandler, value);
			}
		}

		public static event TalvoDex.License.LicenseFailedEventHandler LicenseFailed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				licenseFailedHandler = (TalvoDex.License.LicenseFailedEventHandler)Delegate.Combine(licenseFailedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				licenseFailedHandler = (TalvoDex.License.LicenseFailedEventHandler)Delegate.Remove(licenseFailedHandler, value);
			}
		}

		public static string ExpiryDisplay
		{
			get
			{
				if (license != null)
				{
					return string.Format(ResourceStrings.GetLocalizedString(87533), ((ExpiringLicense)license).pnz);
				}
				else
				{
					// Same format string as above, filled with the current time when no licence is
					// loaded.
					return string.Format(ResourceStrings.GetLocalizedString(87533), DateTime.Now);
				}
			}
			set
			{
			}
		}

		public static DateTime ExpiryDate
		{
			get
			{
				if (license != null)
				{
					return ((ExpiringLicense)license).pnz;
				}
				else
				{
					// With no licence loaded the current time is returned, so the copy appears to
					// expire now.
					return DateTime.Now;
				}
			}
			set
			{
			}
		}

		public static bool IsRegistered
		{
			get
			{
				return isRegistered;
			}
			set
			{
				isRegistered = value;
			}
		}

		public static bool IsEnabled
		{
			get
			{
				// Every read of this property runs CheckLicense first, so reading it costs a check
				// and can change the state it returns.
				CheckLicense();
				return isEnabled;
			}
			set
			{
			}
		}

		public static bool IsBlocked
		{
			get
			{
				return isBlocked;
			}
			set
			{
			}
		}

		public static bool IsEvaluating
		{
			get
			{
				return isEvaluating;
			}
			set
			{
			}
		}

		public static bool IsActivated
		{
			get
			{
				if (license != null)
				{
					return license.dtn();
				}
				else
				{
					// With no licence loaded this reports true, unlike IsLicensed.
					return true;
				}
			}
			set
			{
			}
		}

		public static bool IsLicensed
		{
			get
			{
				// The level must be Full, or one of the two alternative checks must pass, in
				// addition to the first two checks; with no licence loaded the answer is false.
				if (license != null && license.__n2b4c342f5433ebe591a1da77() && license.dtn() && (license.pok == LicenseLevel.Full || license.dtr() || license.dto()))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			set
			{
			}
		}

		public static bool IsLocked
		{
			get
			{
				return isLocked;
			}
			set
			{
			}
		}

		public static string StatusMessage
		{
			get
			{
				return statusMessage;
			}
			set
			{
			}
		}

		private delegate void LicenseCheckCallback();
	}
}
