using TalvoDex.Thesaurus;

namespace TalvoDex
{
    /// <summary>
    /// The session of the user running the program: the product key and e-mail address kept in
    /// the user file (UserInfo) and whether the user is authenticated. There is one session per
    /// process.
    /// </summary>
    internal static class SessionManager
    {
        private static readonly Session current = new Session();

        public static Session Current
        {
            get
            {
                return current;
            }
        }

        public static Session User
        {
            get
            {
                return current;
            }
        }

        public static Session GetCurrent()
        {
            return current;
        }

        public static Session GetCurrentUser()
        {
            return current;
        }

        internal sealed class Session
        {
            /// <summary>
            /// The e-mail address of the user, as held in the user file.
            /// </summary>
            public string EmailAddress
            {
                get
                {
                    return UserInfo.Instance.Email;
                }
            }

            /// <summary>
            /// The address saved on disk: empty while no user file exists.
            /// </summary>
            public string SavedEmailAddress
            {
                get
                {
                    return UserInfo.FileExists ? UserInfo.Instance.Email : null;
                }
            }

            /// <summary>
            /// The product key last registered, as held in the user file.
            /// </summary>
            public string ProductKey
            {
                get
                {
                    return UserInfo.Instance.LicenseKey;
                }
            }

            /// <summary>
            /// The user's application id from the user file (stored as its licence key): it
            /// names the user's own thesaurus files, so it must stay the same whatever project is
            /// active. Null while no key is kept.
            /// </summary>
            public string ProjectGuid
            {
                get
                {
                    return UserInfo.Instance.LicenseKey;
                }
            }

            /// <summary>
            /// True while the user is authenticated; a change of that state asks for the
            /// thesaurus to be reloaded (UserInfo.ThesaurusReloadRequired), which is when this is
            /// read again.
            /// </summary>
            public bool ContainsNewItems()
            {
                return UserInfo.Instance.IsAuthenticated;
            }
        }
    }

    /// <summary>
    /// The text that stands for a session in the licence details: its product key, or an empty
    /// text when none is registered.
    /// </summary>
    internal static class SessionDisplayText
    {
        public static string Get(SessionManager.Session session)
        {
            if (session == null || session.ProductKey == null)
            {
                return "";
            }
            return session.ProductKey;
        }
    }

    /// <summary>
    /// Validation of the registration wizard while it is open.
    /// </summary>
    internal static class Registration
    {
        /// <summary>
        /// Validates the wizard's focused control (ContainerControl.Validate); true when it
        /// passes.
        /// </summary>
        public static bool Validate(frmRegistration form)
        {
            return form.Validate();
        }
    }
}
