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

		/// <summary>
		/// Finds the main window (events are marshalled to its thread), asks the licence server
		/// again for the key kept in the user file, if any, and checks the result.
		/// </summary>
		public static void Initialize()
		{
			foreach (Form form in Application.OpenForms)
			{
				if (form is TalvoDex.frmMain)
				{
					mainForm = (TalvoDex.frmMain)form;
				}
			}
			isReady = true;
			string productKey = TalvoDex.SessionManager.Current.ProductKey;
			string emailAddress = TalvoDex.SessionManager.Current.EmailAddress;
			if (!String.IsNullOrEmpty(productKey) && !String.IsNullOrEmpty(emailAddress))
			{
				FetchLicense(productKey, emailAddress, false);
			}
			CheckLicense();
		}

		/// <summary>
		/// Runs on the updater's timer: the licence held is checked again, so one past its date
		/// ends the licensed state through CheckLicense and its events.
		/// </summary>
		public static void Verify()
		{
			CheckLicense();
		}

		/// <summary>
		/// Sets the state the gates read from the licence held now. The flags keep the senses the
		/// callers give them: isEnabled is true while the restrictions are on (it starts true, and
		/// the gates return when it is set), isBlocked and isEvaluating are true while a valid
		/// licence is in force (isBlocked starts false, and the gates go on only when it is set).
		/// When a licence that was in force stops being so, one event tells why: LicenseFailed
		/// when the licence is gone or invalid, EvaluationExpired for an evaluation licence past
		/// its date, AuthenticationExpired for any other licence past its date.
		/// </summary>
		public static void CheckLicense()
		{
			// The events reach frmMain's handlers, which show dialogs, so the check runs on the
			// main window's thread.
			TalvoDex.frmMain form = mainForm;
			if (form != null && form.InvokeRequired)
			{
				form.BeginInvoke(new LicenseCheckCallback(CheckLicense));
				return;
			}
			// While a request to the licence server runs, the licence is being replaced; the next
			// check reads the result.
			if (isLocked)
			{
				return;
			}
			lastCheck = DateTime.Now;
			bool wasInForce = !isEnabled;
			bool inForce = IsLicenseValid();
			isRegistered = license != null && license.__n2b4c342f5433ebe591a1da77();
			isEnabled = !inForce;
			isBlocked = inForce;
			isEvaluating = inForce;
			TalvoDex.Thesaurus.UserInfo.Instance.IsAuthenticated = inForce;
			if (wasInForce && !inForce)
			{
				if (license == null || !license.__n2b4c342f5433ebe591a1da77())
				{
					licenseFailedHandler(null, EventArgs.Empty);
				}
				else if (license.dto())
				{
					evaluationExpiredHandler(null, EventArgs.Empty);
				}
				else
				{
					authenticationExpiredHandler(null, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Sends the key and address to the licence server and keeps what it grants. A refusal
		/// drops the licence held; a failed connection keeps the licence granted last (until its
		/// date). The server's text is left in StatusMessage.
		/// </summary>
		public static TalvoDex.License.FetchLicenseResult FetchLicense(string productKey, string emailAddress, bool fallback)
		{
			TalvoDex.License.FetchLicenseResult result;
			string terms;
			string status;
			isLocked = true;
			try
			{
				result = (TalvoDex.License.FetchLicenseResult)LicenseServerStandIn.LicenseServer.RequestLicense(productKey, emailAddress, fallback, out terms, out status);
				statusMessage = status;
				if ((result & TalvoDex.License.FetchLicenseResult.Success) == TalvoDex.License.FetchLicenseResult.Success)
				{
					license = backupLicense = new ExpiringLicense(terms);
					TalvoDex.Thesaurus.UserInfo.Instance.LicenseKey = productKey;
					TalvoDex.Thesaurus.UserInfo.Instance.Email = emailAddress;
					TalvoDex.Thesaurus.UserInfo.Store();
				}
				else if ((result & TalvoDex.License.FetchLicenseResult.ConnectionError) == TalvoDex.License.FetchLicenseResult.ConnectionError)
				{
					license = backupLicense;
				}
				else
				{
					license = null;
					backupLicense = null;
				}
			}
			finally
			{
				isLocked = false;
			}
			return result;
		}

		public static bool IsServerReachable()
		{
			return LicenseServerStandIn.LicenseServer.IsReachable();
		}

		/// <summary>
		/// Asks the licence server for the details of a key; its answer is left in StatusMessage.
		/// </summary>
		public static void RequestKeyDetails(string productKey)
		{
			statusMessage = LicenseServerStandIn.LicenseServer.RequestKeyDetails(productKey);
		}

		/// <summary>
		/// True when no licence is held or its date has passed (ExpiryDate is now without one).
		/// </summary>
		public static bool IsExpired()
		{
			return license == null || ((ExpiringLicense)license).pnz <= DateTime.Now;
		}

		/// <summary>
		/// True for an evaluation licence whose period has run out.
		/// </summary>
		public static bool IsLimitReached()
		{
			return license != null && license.dto() && IsExpired();
		}

		/// <summary>
		/// A licence is in force: licensed (see IsLicensed) and not past its date.
		/// </summary>
		public static bool IsLicenseValid()
		{
			return IsLicensed && !IsExpired();
		}

		private static void OnAuthenticationExpired(object sender, EventArgs e)
		{
			TalvoDex.Thesaurus.UserInfo.Instance.IsAuthenticated = false;
		}

		private static void OnEvaluationExpired(object sender, EventArgs e)
		{
			isEvaluating = false;
		}

		private static void OnLicenseFailed(object sender, EventArgs e)
		{
			license = null;
			isRegistered = false;
		}
	}
}
