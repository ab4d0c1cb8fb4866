/*
 * Keeps one user's profile in static fields and persists it as DES-encrypted XML in a user.xml
 * file under the application data folder. The profile covers name, email, license key, machine
 * code, authentication flag, version and last update time. The instance properties only read and
 * write those static fields, so XmlSerializer loading the file fills the shared state directly,
 * and the object in me is just the handle that gets serialized. Initialise should be called first
 * with the main form so that save errors are logged and authentication changes reach its UI
 * thread. Load restores the state, Store writes it, New resets it in memory and Remove clears it
 * and deletes the file.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Resources;
using System.IO;
using System.Security.Cryptography;
using TalvoDex.Support;

namespace TalvoDex.Thesaurus
{
    public sealed class UserInfo
    {
        private delegate void ReloadCallback();

        /// <summary>
        /// me becomes null after Remove or a failed Load, and Instance then rebuilds it through New
        /// with empty values.
        /// </summary>
        private static UserInfo me = new UserInfo();
        private static string filename = Path.Combine(AppConstants.AppDataFolder, "user.xml");

        private static string name;
        private static string email;
        private static string password = "";

        private static string applicationID;
        private static string machineCode = "";

        private static SCVersion version;
        private static DateTime lastupdate;
        
        private static volatile bool isAuthenticated = false;

        private static readonly string application = "scprove";
        /// <summary>
        /// The key and IV are converted with ASCII and DES needs eight bytes for each, so both
        /// strings must stay exactly eight ASCII characters.
        /// </summary>
        private static readonly string key = "spinchmp";
        private static readonly string iv = "xqarwhit";

        private static frmMain mainForm;

        /// <summary>
        /// Starting with an empty handler means raising the event never meets a null delegate.
        /// </summary>
        public static event ThesaurusReloadRequiredEventHandler ThesaurusReloadRequired = delegate { };

        private UserInfo()
        {
        }

        /// <summary>
        /// Every property is backed by a static field, so any instance, including the one
        /// XmlSerializer creates, shares the same data.
        /// </summary>
        [XmlElement("name")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [XmlElement("licensekey")]
        public string LicenseKey
        {
            get { return applicationID; }
            set { applicationID = value; }
        }
        
        [XmlElement("email")]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        [XmlElement("machinecode")]
        public string MachineCode
        {
            set { machineCode = value; }
            get { return machineCode; }
        }

        [XmlElement("password")]
        public string Password
        {
            set { password = value; }
            get { return password; }
        }
        
        [XmlElement("authenticated")]
        public bool IsAuthenticated
        {
            get { return isAuthenticated; }
            // The reload event is raised only when the value really changes, and that includes
            // Load when the file holds a different flag from the current one.
            set
            {
                bool fire = false;
                if (isAuthenticated != value)
                    fire = true;
                isAuthenticated = value;
                if (fire)
                    OnUserInformationRetrieved();
            }
        }

        [XmlElement("application")]
        public string Application
        {
            get { return application; }
            // The setter is empty so that XmlSerializer still writes the element but a value read
            // from the file never replaces the built-in constant.
            set { }
        }

        [XmlElement("version")]
        public SCVersion Version
        {
            set { version = value; }
            get { return version; }
        }

        [XmlElement("lastupdate")]
        public DateTime LastUpdate
        {
            get { return lastupdate; }
            set { lastupdate = value; }
        }

        public static void Initialise(frmMain mainthread)
        {
            mainForm = mainthread;
        }


        public static UserInfo Instance
        {
            get
            {
                if (me == null)
                    New("", "", "", "");

                return me;
            }

            set { }
        }


        [XmlIgnore]
        public static bool FileExists
        {
            set { }
            get
            {
                // This only reports that the file is present, not that Load can decrypt it.
                if (File.Exists(filename))
                {
                    return true;
                }
                return false;
            }
        }
        
        

        public static void New(string name, string email, string password, string machineCode)
        {
            // New resets the time to a fixed early date, while Remove uses DateTime.MinValue
            // instead.
            lastupdate = DateTime.Parse("2000-01-01");

            UserInfo.name = name;
            UserInfo.email = email;
            UserInfo.password = password;
            UserInfo.isAuthenticated = false;
            UserInfo.version = frmMain.Version;
            UserInfo.machineCode = machineCode;

            // The static fields are set first, and the new instance only gives Instance and Store
            // something non-null to return and serialize.
            me = new UserInfo();
            UserInfo.password = "";
        }

        #region Save/Load


        /// <summary>
        /// Reads the user information from the encrypted user file.
        /// </summary>
        public static bool Load()
        {
            bool result = false;

            UserInfo info = null;
            // Load and Store must build the provider from the same key and IV, or the file cannot
            // be read back.
            DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
            provider.Key = ASCIIEncoding.ASCII.GetBytes(key);
            provider.IV = ASCIIEncoding.ASCII.GetBytes(iv);
            

            try
            {
                if (File.Exists(filename))
                {
                    // do the load
                    using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                    {
                        using (CryptoStream s = new CryptoStream(fs, provider.CreateDecryptor(), CryptoStreamMode.Read))
                        {
                            XmlSerializer x = new XmlSerializer(typeof(UserInfo));
                            // Deserializing runs the property setters, so the static fields change
                            // even before info is assigned to me.
                            info = (UserInfo)x.Deserialize(s);
                        }
                    }
                    
                    me = info;

                    result = true;
                }
                else
                    me = null;

                // Whenever no exception occurs, the running version overwrites whatever version
                // the file held.
                version = frmMain.Version;
            }
            catch
            {
                // A corrupt or undecryptable file lands here, leaving me null and returning false,
                // but any fields the deserializer had already set keep their values.
                me = null;
            }

            return result;


        }

        /// <summary>
        /// Writes the information to the encrypted user file so when the application is started next
        /// time, it knows what to do.
        /// </summary>
        public static void Store()
        {

            // Nothing is written until New or Load has produced an instance.
            if (me == null)
                return;

            try
            {
                
                DESCryptoServiceProvider provider = new DESCryptoServiceProvider();
                provider.Key = ASCIIEncoding.ASCII.GetBytes(key);
                provider.IV = ASCIIEncoding.ASCII.GetBytes(iv);
        
                // FileMode.Create truncates an existing file, so each save replaces the whole
                // content.
                using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write))
                {
                    using (CryptoStream s = new CryptoStream(fs, provider.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        XmlSerializer x = new XmlSerializer(typeof(UserInfo));
                        x.Serialize(s, me);
                    }
                }
            }

            catch (Exception ex)
            {
                // Without an earlier Initialise call the error is dropped silently.
                if (mainForm != null)
                    mainForm.AddLogEntry("Error while saving the user information to USER.XML.", Logging.LogMessageTypes.Error, "Saving User Info" + TalvoDex.Logging.ScLog.ProcessException(ex));
            }

        }

        /// <summary>
        /// This function deletes all data associated with the user
        /// </summary>
        public static void Remove()
        {
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            lastupdate = DateTime.MinValue;
            name = null;
            email = null;
            password = null;
            isAuthenticated = false;
            me = null;

            password = null;
        }

        #endregion

        private static void OnUserInformationRetrieved()
        {
            // On a worker thread the method queues itself on the main form's UI thread and
            // returns, so while a form is set the handlers run on that thread.
            if ((mainForm != null) && (mainForm.InvokeRequired))
            {
                mainForm.BeginInvoke(new ReloadCallback(OnUserInformationRetrieved));
                return;
            }

            if(ThesaurusReloadRequired != null)
                ThesaurusReloadRequired(null, EventArgs.Empty);
        }
    }
}
