/*
 * Holds the filter's configuration as properties and moves it between three stores: the
 * application's appSettings through ConfigurationManager, a standalone XML file with an
 * appSettings element, and a copy of the data file read from another server's PINsafeADFS share. A
 * file load goes through ReadSettings, which flattens every add element into a key/value
 * dictionary, and then SettingsFromXml, which maps keys onto properties and fills in defaults.
 * Filling a non-empty string default or generating a cookie secret flags the file, and
 * LoadSettings(location) then rewrites it through SaveSettings. SaveSettings merges the properties
 * into the file's existing add entries, places new keys between two marker comments, keeps the old
 * file as a .bak and writes a new one; RemoveSettings deletes that marked block the same way.
 * SetDefaults is the fallback when no file or no readable shared copy exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Globalization;

namespace com.cydalix.filter
{
    /// <summary>
    /// A mutable property set: each load method overwrites the properties it handles on the
    /// existing instance rather than creating a new one.
    /// </summary>
    public class PINsafeSettings
    {
        /// <summary>
        /// Marker text for the comment that opens the block of settings this class adds to
        /// appSettings. WriteSettings creates it, and RemoveSettings starts removing at the first
        /// comment whose text contains it, compared case-insensitively.
        /// </summary>
        public const string PINSAFE_START_COMMENT = "PINsafe settings";
        /// <summary>
        /// Marker for the comment that closes the block. WriteSettings inserts new add elements
        /// just before it, and RemoveSettings stops after deleting it.
        /// </summary>
        public const string PINSAFE_END_COMMENT = "End of PINsafe settings";

        #region constants
        private const string DEFAULT_OTC_FIELD = "otc";
        private const string DEFAULT_LOGIN_URL = "/adfs/ls";
        private const string DEFAULT_LOGOFF_URL = "/adfs/ls/Logoff.aspx";
        /// <summary>
        /// Semicolon-separated; splitting on ';' gives three entries: two relative pages and one
        /// folder prefix.
        /// </summary>
        private const string DEFAULT_EXCLUSIONS = @"./pinsafe_image.aspx;./exists.aspx;/adfs/ls/MasterPages/";
        private const string DEFAULT_USERNAME_FIELD = "ctl00$ContentPlaceHolder1$UsernameTextBox";
        private const string DEFAULT_USERID_FIELD = "ctl00_ContentPlaceHolder1_UsernameTextBox";
        #endregion

        #region settings
        /// <summary>
        /// Keys under which each property is stored, used both in appSettings and in the add
        /// elements of XML files; renaming a key leaves any value already saved under the old key
        /// unread.
        /// </summary>
        private const string PINSAFE_SERVER = "PINsafeServer";
        private const string PINSAFE_PORT = "PINsafePort";
        private const string PINSAFE_CONTEXT = "PINsafeContext";
        private const string PINSAFE_SECRET = "PINsafeSecret";
        private const string PINSAFE_SSL = "PINsafeSecure";
        private const string PINSAFE_SHOW_PASSWORD = "PINsafePassword";
        private const string PINSAFE_SHOW_IMAGE = "PINsafeImage";
        private const string PINSAFE_AUTO_IMAGE = "PINsafeAutoImage";
        private const string PINSAFE_SHOW_MESSAGE = "PINsafeMessage";
        private const string PINSAFE_AUTO_MESSAGE = "PINsafeAutoMessage";
        private const string PINSAFE_IGNORE_CERT_ERRORS = "PINsafeAcceptSelfSigned";
        private const string PINSAFE_COOKIE_SECRET = "PINsafeCookieSecret";
        private const string PINSAFE_EXCLUDED_PATHS = "PINsafeExcludedPaths";
        private const string PINSAFE_LOGON_PATH = "PINsafeLogonPath";
        private const string PINSAFE_LOGOFF_PATH = "PINsafeLogoffPath";
        private const string PINSAFE_IDLE_TIME = "PINsafeIdleTimeSecs";
        private const string PINSAFE_ALLOW_UNKNOWN_USERS = "AllowNonPINsafeUsers";
        private const string PINSAFE_FILTER_ENABLED = "PINsafeFilterEnabled";
        private const string PINSAFE_AUTHENTICATION_DOMAIN = "PINsafeAuthenticationDomain";
        private const string PINSAFE_IGNORE_DOMAIN_PREFIX = "PINsafeIgnoreDomainPrefix";
        private const string PINSAFE_IGNORE_DOMAIN_SUFFIX = "PINsafeIgnoreDomainSuffix";
        private const string PINSAFE_USERNAME_FIELD = "PINsafeUsernameField";
        private const string PINSAFE_USERID_FIELD = "PINsafeUseridField";
        private const string PINSAFE_OTC_FIELD = "PINsafeOTCField";
        private const string PINSAFE_BLANK_IMAGE_FOR_UNKNOWN_USER = "PINsafeBlankImageForUnknownUser";
        private const string PINSAFE_LOG_LEVEL = "PINsafeLogLevel";
        private const string PINSAFE_LOG_TO_FILE = "PINsafeLogToFile";
        private const string PINSAFE_LOG_FILE = "PINsafeLogFile";

        //SHARED SETTINGS
        private const string PINSAFE_CONFIG_SHARED = "PINsafeConfigShared";
        private const string PINSAFE_CONFIG_COPY_FROM = "PINsafeConfigCopied";

        private const string PINSAFE_CHANGE_PIN_URL = "PINsafeChangePinUrl";
        private const string PINSAFE_CLIENT_TIMEOUT = "PINSAFEClientTimeout";
        private const string PINSAFE_CLIENT_TLS = "PINsafeClientTLS";
        private const string PINSAFE_CLIENT_METHOD = "PINsafeClientMethod";
        private const string PINSAFE_USER_AGENT = "PINsafeUserAgent";
        private const string PINSAFE_PROXY_URL = "PINsafeProxyUrl";
        private const string PINSAFE_USE_PROXY = "PINsafeUseProxy";
        private const string PINSAFE_ALLOW_REDIRECT = "PINsafeAllowRedirect";
        private const string PINSAFE_CLIENT_ACCEPT = "PINsafeClientAccept";
        private const string PINSAFE_CLIENT_ENCODING = "PINsafeClientEncoding";
        private const string PINSAFE_IMAGE_METHOD = "PINsafeImageMethod";
        private const string PINSAFE_IMAGE_ACCEPT = "PINsafeImageAccept";
        
        /// <summary>
        /// Fallbacks for the HTTP client properties, shared by LoadSettings(), SettingsFromXml and
        /// SetDefaults so the three paths agree.
        /// </summary>
        private const int DEFAULT_CLIENT_TIMEOUT = 5;
        private const bool DEFAULT_CLIENT_TLS = true;
        private const string DEFAULT_CLIENT_METHOD = "POST";
        private const string DEFAULT_USER_AGENT = "";
        private const string DEFAULT_PROXY_URL = "";
        private const bool DEFAULT_USE_PROXY = true;
        private const bool DEFAULT_ALLOW_REDIRECT = true;
        private const string DEFAULT_CLIENT_ACCEPT = "text/*";
        private const string DEFAULT_IMAGE_ACCEPT = "image/*";
        private const string DEFAULT_IMAGE_METHOD = "GET";
        private const string DEFAULT_CLIENT_ENCODING = "UTF-8";
        #endregion

        #region shared
        private const string SWIVEL_DIR = "Swivel Secure";
        private const string APPLICATION_DIR = "PINsafe ADFS Filter";
        private const string STORAGE_FILE = "PINsafeSettings.data";
        private const string STORAGE_DIR = @"\Swivel Secure\PINsafe ADFS Filter\";
        public const string SHARE_NAME = "PINsafeADFS";
        public const string SHARE_SEARCH_PATH = "Name='PINsafeADFS'";
        /// <summary>
        /// Format string for a UNC path: {0} is the server name and {1} the file name, so server
        /// "adfs2" with STORAGE_FILE gives \\adfs2\PINsafeADFS\PINsafeSettings.data.
        /// </summary>
        private const string CONFIG_SHARE_PATH = @"\\{0}\PINsafeADFS\{1}";

        /// <summary>
        /// Appended to CommonDataPath by DefaultLogFile, which is the fallback value for LogFile.
        /// </summary>
        public const string DEFAULT_LOG_FILE = "\\PINsafe_Filter.log";
        #endregion


        /// <summary>
        /// Backing list for ExcludedPaths; SaveSettings reads this field directly to build the
        /// semicolon-joined value.
        /// </summary>
        List<string> excludedPaths = new List<string>();

        /// <summary>
        /// With autoLoad false the properties keep their type defaults (null, false, 0) until a
        /// load method or SetDefaults runs; SettingsFromShared starts from such an empty object.
        /// </summary>
        public PINsafeSettings(bool autoLoad)
        {
            if (autoLoad)
            {
                LoadSettings();
            }
        }

        /// <summary>
        /// Reads appSettings immediately through LoadSettings().
        /// </summary>
        public PINsafeSettings()
            : this(true)
        { }

        public bool Ssl { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        public string Context { get; set; }
        public string Secret { get; set; }

        public bool ShowPassword { get; set; }
        public bool ShowTURing { get; set; }
        public bool AutoShowTURing { get; set; }
        public bool ShowMessage { get; set; }
        public bool AutoSendMessage { get; set; }
        public bool AcceptSelfSigned { get; set; }
        public String CookieSecret { get; set; }
        /// <summary>
        /// Both directions copy: the getter returns a new array, so changes to it don't reach the
        /// list, and the setter builds a new list from the given array.
        /// </summary>
        public String[] ExcludedPaths
        {
            get { return excludedPaths.ToArray(); }
            set { excludedPaths = new List<string>(value); }
        }
        public string UsernameField { get; set; }
        public string UseridField { get; set; }
        public string OTCField { get; set; }
        public String LogonUrl { get; set; }
        public String LogoffUrl { get; set; }
        public string ChangePinUrl { get; set; }
        /// <summary>
        /// Declared long, but both load paths read it with the int readers, so a configured value
        /// beyond int range falls back to 300.
        /// </summary>
        public long IdleTimeSecs { get; set; }
        public bool AllowNonPINsafeUsers { get; set; }
        public bool FilterEnabled { get; set; }
        public bool IgnoreDomainPrefix { get; set; }
        public bool IgnoreDomainSuffix { get; set; }
        public string AuthenticationDomain { get; set; }
        public bool ShowBlankImageForUnknownUser { get; set; }
        /// <summary>
        /// Parsed from its name by both load paths; an unknown name becomes None.
        /// </summary>
        public Logger.LogLevel LogLevel { get; set; }
        public bool LogToFile { get; set; }
        public string LogFile { get; set; }

        //Shared settings
        public bool ConfigShared { get; set; }
        public int ClientTimeout { get; set; }
        public bool ClientUseTls { get; set; }
        public string ClientMethod { get; set; }
        public string UserAgent { get; set; }
        public string ClientProxyUrl { get; set; }
        public bool UseClientProxy { get; set; }
        public bool AllowClientRedirect { get; set; }
        public string ClientAccept { get; set; }
        public string ImageAccept { get; set; }
        public string ImageMethod { get; set; }
        public string ClientEncoding { get; set; }
        /// <summary>
        /// Set to the source server name by SettingsFromShared; empty when the key is absent.
        /// </summary>
        public String ConfigCopyFrom { get; set; }


        /// <summary>
        /// An empty value counts as missing, so a key present with value "" still yields
        /// defaultValue.
        /// </summary>
        private static String GetStringFromAppSettings(String name, String defaultValue)
        {
            String value = ConfigurationManager.AppSettings[name];
            if (!String.IsNullOrEmpty(value))
            {
                return value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Missing keys yield "" rather than null.
        /// </summary>
        private static String GetStringFromAppSettings(String name)
        {
            return GetStringFromAppSettings(name, "");
        }

        /// <summary>
        /// A missing, empty or non-boolean value makes TryParse fail and returns defaultValue; only
        /// "true" or "false", in any letter case, parse.
        /// </summary>
        private static bool GetBoolFromAppSettings(String name, bool defaultValue)
        {
            String value = ConfigurationManager.AppSettings[name];
            if (String.IsNullOrEmpty(name))
            {
                return defaultValue;
            }
            else
            {
                Boolean result;
                if (Boolean.TryParse(value, out result))
                {
                    return result;
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        /// <summary>
        /// Same pattern for integers: text such as "abc" or a number beyond int range fails
        /// TryParse and yields defaultValue.
        /// </summary>
        private static int GetIntFromAppSettings(String name, int defaultValue)
        {
            String value = ConfigurationManager.AppSettings[name];
            if (String.IsNullOrEmpty(name))
            {
                return defaultValue;
            }
            else
            {
                int result;
                if (int.TryParse(value, out result))
                {
                    return result;
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        #region load settings from Web.config

        /// <summary>
        /// Reads every property from the running application's appSettings through
        /// ConfigurationManager; it writes nothing back anywhere.
        /// </summary>
        public void LoadSettings()
        {
            Server = GetStringFromAppSettings(PINSAFE_SERVER);
            Ssl = GetBoolFromAppSettings(PINSAFE_SSL, false);
            // Ssl is assigned on the line above so the port default can follow it: 8443 with SSL,
            // otherwise 8080.
            Port = GetIntFromAppSettings(PINSAFE_PORT, Ssl ? 8443 : 8080);
            Context = GetStringFromAppSettings(PINSAFE_CONTEXT, "pinsafe");
            Secret = GetStringFromAppSettings(PINSAFE_SECRET);

            ShowPassword = GetBoolFromAppSettings(PINSAFE_SHOW_PASSWORD, false);
            ShowTURing = GetBoolFromAppSettings(PINSAFE_SHOW_IMAGE, true);
            AutoShowTURing = GetBoolFromAppSettings(PINSAFE_AUTO_IMAGE, true);
            ShowMessage = GetBoolFromAppSettings(PINSAFE_SHOW_MESSAGE, false);
            AutoSendMessage = GetBoolFromAppSettings(PINSAFE_AUTO_MESSAGE, false);
            AcceptSelfSigned = GetBoolFromAppSettings(PINSAFE_IGNORE_CERT_ERRORS, false);

            CookieSecret = GetStringFromAppSettings(PINSAFE_COOKIE_SECRET);
            // Without a configured cookie secret a new random one is made on every call, and this
            // method stores it nowhere, so the value differs between loads.
            if (String.IsNullOrEmpty(CookieSecret))
            {
                // generate random secret
                CookieSecret = GenerateRandomSecret();
            }

            // Get excluded paths
            String configPaths = GetStringFromAppSettings(PINSAFE_EXCLUDED_PATHS, DEFAULT_EXCLUSIONS);
            // Split keeps empty entries, so a configured "a;;b" or a trailing ';' puts an empty
            // string into the list.
            ExcludedPaths = configPaths.Split(';');

            LogonUrl = GetStringFromAppSettings(PINSAFE_LOGON_PATH, DEFAULT_LOGIN_URL);
            LogoffUrl = GetStringFromAppSettings(PINSAFE_LOGOFF_PATH, DEFAULT_LOGOFF_URL);
            ChangePinUrl = GetStringFromAppSettings(PINSAFE_CHANGE_PIN_URL);

            IdleTimeSecs = GetIntFromAppSettings(PINSAFE_IDLE_TIME, 300);
            AllowNonPINsafeUsers = GetBoolFromAppSettings(PINSAFE_ALLOW_UNKNOWN_USERS, false);
            FilterEnabled = GetBoolFromAppSettings(PINSAFE_FILTER_ENABLED, true);
            AuthenticationDomain = GetStringFromAppSettings(PINSAFE_AUTHENTICATION_DOMAIN);

            IgnoreDomainPrefix = GetBoolFromAppSettings(PINSAFE_IGNORE_DOMAIN_PREFIX, true);
            IgnoreDomainSuffix = GetBoolFromAppSettings(PINSAFE_IGNORE_DOMAIN_SUFFIX, false);

            // LogLevel is an enum
            string value = GetStringFromAppSettings(PINSAFE_LOG_LEVEL, Logger.LogLevel.None.ToString());
            // Enum.Parse ignores case and also accepts a numeric string; a name not in
            // Logger.LogLevel throws ArgumentException, which falls back to None below.
            try
            {
                LogLevel = string.IsNullOrEmpty(value) ? Logger.LogLevel.None : (Logger.LogLevel)Enum.Parse(typeof(Logger.LogLevel), value, true);
            }
            catch (ArgumentException)
            {
                LogLevel = Logger.LogLevel.None;
            }

            LogToFile = GetBoolFromAppSettings(PINSAFE_LOG_TO_FILE, true);
            // Reading DefaultLogFile creates the common data directory if it does not exist, even
            // when a log file is configured.
            LogFile = GetStringFromAppSettings(PINSAFE_LOG_FILE, DefaultLogFile);

            ConfigShared = GetBoolFromAppSettings(PINSAFE_CONFIG_SHARED, false);
            ConfigCopyFrom = GetStringFromAppSettings(PINSAFE_CONFIG_COPY_FROM);


            UsernameField = GetStringFromAppSettings(PINSAFE_USERNAME_FIELD, DEFAULT_USERNAME_FIELD);
            UseridField = GetStringFromAppSettings(PINSAFE_USERID_FIELD, DEFAULT_USERID_FIELD);
            OTCField = GetStringFromAppSettings(PINSAFE_OTC_FIELD, DEFAULT_OTC_FIELD);

            ShowBlankImageForUnknownUser = GetBoolFromAppSettings(PINSAFE_BLANK_IMAGE_FOR_UNKNOWN_USER, false);

            // Some default client values
            ClientTimeout = GetIntFromAppSettings(PINSAFE_CLIENT_TIMEOUT, DEFAULT_CLIENT_TIMEOUT);
            ClientUseTls = GetBoolFromAppSettings(PINSAFE_CLIENT_TLS, DEFAULT_CLIENT_TLS);
            ClientMethod = GetStringFromAppSettings(PINSAFE_CLIENT_METHOD, DEFAULT_CLIENT_METHOD);
            ImageMethod = GetStringFromAppSettings(PINSAFE_IMAGE_METHOD, DEFAULT_IMAGE_METHOD);
            UserAgent = GetStringFromAppSettings(PINSAFE_USER_AGENT, DEFAULT_USER_AGENT);
            ClientProxyUrl = GetStringFromAppSettings(PINSAFE_PROXY_URL, DEFAULT_PROXY_URL);
            UseClientProxy = GetBoolFromAppSettings(PINSAFE_USE_PROXY, DEFAULT_USE_PROXY);
            AllowClientRedirect = GetBoolFromAppSettings(PINSAFE_ALLOW_REDIRECT, DEFAULT_ALLOW_REDIRECT);
            ClientAccept = GetStringFromAppSettings(PINSAFE_CLIENT_ACCEPT, DEFAULT_CLIENT_ACCEPT);
            ImageAccept = GetStringFromAppSettings(PINSAFE_IMAGE_ACCEPT, DEFAULT_IMAGE_ACCEPT);
            ClientEncoding = GetStringFromAppSettings(PINSAFE_CLIENT_ENCODING, DEFAULT_CLIENT_ENCODING);
        }

        #endregion

        /// <summary>
        /// GetElementsByTagName searches all descendants, so "add" elements nested at any depth are
        /// collected. When a key appears twice, the later value wins. A missing key or value
        /// attribute reads as "". A missing parent holds no settings.
        /// </summary>
        static Dictionary<string, string> ReadSettings(XmlElement parent)
        {
            Dictionary<String, String> settings = new Dictionary<string, string>();
            if (parent == null) return settings;
            XmlNodeList adds = parent.GetElementsByTagName("add");

            foreach (XmlElement add in adds)
            {
                settings[add.GetAttribute("key")] = add.GetAttribute("value");
            }
            return settings;
        }

        /// <summary>
        /// Sets changed only when a non-empty default is substituted for a missing or empty value.
        /// That flag is what causes the file to be rewritten with the defaults filled in. The int
        /// and bool readers do not set it, so their defaults are never written back on their own.
        /// </summary>
        private static string GetSetting(IDictionary<String, String> settings, String name, String defValue, ref bool changed)
        {
            string value = GetSetting(settings, name);
            if (String.IsNullOrEmpty(value))
            {
                value = defValue;
                changed |= !String.IsNullOrEmpty(value);
            }
            return value;
        }

        /// <summary>
        /// Returns null for an absent key but "" for a key present with an empty value; callers
        /// that need a default use the four-argument overload.
        /// </summary>
        private static string GetSetting(IDictionary<String, String> settings, String name)
        {
            if (!settings.ContainsKey(name)) return null;
            return settings[name];
        }

        /// <summary>
        /// Unlike the appSettings reader, this tests the key first. An absent key or unparseable
        /// text returns defValue, and a default chosen here is never recorded as a change.
        /// </summary>
        private static bool GetBoolSetting(IDictionary<String, String> settings, String name, bool defValue)
        {
            if (settings.ContainsKey(name))
            {
                string value = settings[name];
                bool result;
                if (Boolean.TryParse(value, out result)) return result;
            }
            return defValue;
        }

        /// <summary>
        /// Same rules as GetBoolSetting for integers; "300 " with a trailing space still parses,
        /// while "5.5" does not.
        /// </summary>
        private static int GetIntSetting(IDictionary<String, String> settings, String name, int defValue)
        {
            if (settings.ContainsKey(name))
            {
                string value = settings[name];
                int result;
                if (int.TryParse(value, out result)) return result;
            }
            return defValue;
        }

        /// <summary>
        /// Returns false only when the file exists but cannot be parsed as XML, leaving every
        /// property as it was; a missing file applies SetDefaults and returns true.
        /// </summary>
        public bool LoadSettings(string location)
        {
            if (File.Exists(location))
            {
                bool configChanged = false; // if default values are put in if settings are not found then the config needs to be saved
                // The reader is closed when this block ends, before SaveSettings below, which
                // moves this same file to its .bak name.
                using (StreamReader sr = new StreamReader(location))
                {
                    XmlDocument document = new XmlDocument();
                    try
                    {
                        document.Load(sr);
                    }
                    catch
                    {
                        return false;
                    }
                    if (document.DocumentElement != null)
                    {
                        // The indexer returns the first child element named appSettings, or null.
                        // A null element gives ReadSettings an empty dictionary, so every property
                        // takes its default and each non-empty string default sets configChanged.
                        XmlElement settingsElem = document.DocumentElement["appSettings"];
                        SettingsFromXml(settingsElem, ref configChanged);
                    }
                }
                // Rewrites the same file so filled-in defaults, including a newly generated cookie
                // secret, are found on the next load.
                if (configChanged)
                {
                    SaveSettings(location);
                }
            }
            else
            {
                SetDefaults();
            }
            return true;
        }

        /// <summary>
        /// Maps the flattened add entries onto the properties. Server, Secret, AuthenticationDomain
        /// and CookieSecret use the two-argument GetSetting, so they end up null when their key is
        /// absent. Strings read with a non-empty default mark configChanged when that default is
        /// used.
        /// </summary>
        private void SettingsFromXml(XmlElement settingsElem ,ref bool configChanged)
        {
            Dictionary<String, String> settings = ReadSettings(settingsElem);

            Server = GetSetting(settings, PINSAFE_SERVER);
            Ssl = GetBoolSetting(settings, PINSAFE_SSL, false);
            // As in LoadSettings(), the port default depends on Ssl, so Ssl must be read first.
            Port = GetIntSetting(settings, PINSAFE_PORT, Ssl ? 8443 : 8080);
            Context = GetSetting(settings, PINSAFE_CONTEXT, "pinsafe", ref configChanged);
            Secret = GetSetting(settings, PINSAFE_SECRET);

            ShowPassword = GetBoolSetting(settings, PINSAFE_SHOW_PASSWORD, true);
            ShowTURing = GetBoolSetting(settings, PINSAFE_SHOW_IMAGE, true);
            AutoShowTURing = GetBoolSetting(settings, PINSAFE_AUTO_IMAGE, true);
            ShowMessage = GetBoolSetting(settings, PINSAFE_SHOW_MESSAGE, false);
            AutoSendMessage = GetBoolSetting(settings, PINSAFE_AUTO_MESSAGE, false);
            AcceptSelfSigned = GetBoolSetting(settings, PINSAFE_IGNORE_CERT_ERRORS, false);
            CookieSecret = GetSetting(settings, PINSAFE_COOKIE_SECRET);

            // A missing or empty secret is replaced with a generated one and flagged, so
            // LoadSettings(location) saves it and later loads reuse the same value.
            if (String.IsNullOrEmpty(CookieSecret))
            {
                // generate random secret
                CookieSecret = GenerateRandomSecret();
                configChanged = true;
            }
  
            // Split keeps empty entries, so "a;;b" yields three paths, one of them empty.
            String excludedPaths = GetSetting(settings, PINSAFE_EXCLUDED_PATHS, DEFAULT_EXCLUSIONS, ref configChanged);
            ExcludedPaths = excludedPaths == null ? new string[0] : excludedPaths.Split(';');

            LogonUrl = GetSetting(settings, PINSAFE_LOGON_PATH, DEFAULT_LOGIN_URL, ref configChanged);
            LogoffUrl = GetSetting(settings, PINSAFE_LOGOFF_PATH, DEFAULT_LOGOFF_URL, ref configChanged);
            // A default of "" never sets configChanged, because only non-empty defaults count as a
            // change.
            ChangePinUrl = GetSetting(settings, PINSAFE_CHANGE_PIN_URL, "", ref configChanged);
            
            IdleTimeSecs = GetIntSetting(settings, PINSAFE_IDLE_TIME, 300); // default to 5 minutes
            AllowNonPINsafeUsers = GetBoolSetting(settings, PINSAFE_ALLOW_UNKNOWN_USERS, false);
            FilterEnabled = GetBoolSetting(settings, PINSAFE_FILTER_ENABLED, true);
            AuthenticationDomain= GetSetting(settings, PINSAFE_AUTHENTICATION_DOMAIN);

            UsernameField = GetSetting(settings, PINSAFE_USERNAME_FIELD, DEFAULT_USERNAME_FIELD, ref configChanged);
            UseridField = GetSetting(settings, PINSAFE_USERID_FIELD, DEFAULT_USERID_FIELD, ref configChanged);
            OTCField = GetSetting(settings, PINSAFE_OTC_FIELD, DEFAULT_OTC_FIELD, ref configChanged);

            ShowBlankImageForUnknownUser = GetBoolSetting(settings, PINSAFE_BLANK_IMAGE_FOR_UNKNOWN_USER, false);

            IgnoreDomainPrefix = GetBoolSetting(settings, PINSAFE_IGNORE_DOMAIN_PREFIX, true);
            IgnoreDomainSuffix = GetBoolSetting(settings, PINSAFE_IGNORE_DOMAIN_SUFFIX, false);

            // LogLevel is an enum
            string value = GetSetting(settings, PINSAFE_LOG_LEVEL, Logger.LogLevel.None.ToString(), ref configChanged);
            // The default text "None" is non-empty, so a missing log level key marks the file for
            // rewriting; the parse rules match LoadSettings().
            try
            {
                LogLevel = string.IsNullOrEmpty(value) ? Logger.LogLevel.None : (Logger.LogLevel)Enum.Parse(typeof(Logger.LogLevel), value, true);
            }
            catch (ArgumentException)
            {
                LogLevel = Logger.LogLevel.None;
            }

            LogToFile = GetBoolSetting(settings, PINSAFE_LOG_TO_FILE, false);
            // DefaultLogFile is evaluated on every call, creating the data directory as a side
            // effect, even when the key is present.
            LogFile = GetSetting(settings, PINSAFE_LOG_FILE, DefaultLogFile, ref configChanged);

            ConfigShared = GetBoolSetting(settings, PINSAFE_CONFIG_SHARED, false);
            ConfigCopyFrom = GetSetting(settings, PINSAFE_CONFIG_COPY_FROM, "", ref configChanged);

            //Set shared settings
            ClientTimeout = GetIntSetting(settings, PINSAFE_CLIENT_TIMEOUT, DEFAULT_CLIENT_TIMEOUT);
            ClientUseTls = GetBoolSetting(settings, PINSAFE_CLIENT_TLS, DEFAULT_CLIENT_TLS);
            ClientMethod = GetSetting(settings, PINSAFE_CLIENT_METHOD, DEFAULT_CLIENT_METHOD, ref configChanged);
            ImageMethod = GetSetting(settings, PINSAFE_IMAGE_METHOD, DEFAULT_IMAGE_METHOD, ref configChanged);
            UserAgent = GetSetting(settings, PINSAFE_USER_AGENT, DEFAULT_USER_AGENT, ref configChanged);
            ClientProxyUrl = GetSetting(settings, PINSAFE_PROXY_URL, DEFAULT_PROXY_URL, ref configChanged);
            UseClientProxy = GetBoolSetting(settings, PINSAFE_USE_PROXY, DEFAULT_USE_PROXY);
            AllowClientRedirect = GetBoolSetting(settings, PINSAFE_ALLOW_REDIRECT, DEFAULT_ALLOW_REDIRECT);
            ClientAccept = GetSetting(settings, PINSAFE_CLIENT_ACCEPT, DEFAULT_CLIENT_ACCEPT, ref configChanged);
            ImageAccept = GetSetting(settings, PINSAFE_IMAGE_ACCEPT, DEFAULT_IMAGE_ACCEPT, ref configChanged);
            ClientEncoding = GetSetting(settings, PINSAFE_CLIENT_ENCODING, DEFAULT_CLIENT_ENCODING, ref configChanged);
        }

        /// <summary>
        /// Length and characters both come from the cryptographic generator. A first byte of 200
        /// gives length 17 + 200 % 32 = 17 + 8 = 25; the length always falls between 17 and 48.
        /// </summary>
        private static string GenerateRandomSecret()
        {
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[1];
                rng.GetBytes(randomBytes);
                int length = 17 + randomBytes[0] % 32;
                randomBytes = new byte[length];
                rng.GetBytes(randomBytes);
                char[] secretChars = new char[length];
                for (int i = 0; i < length; i++)
                {
                    // Each byte maps into character codes 32 to 95, from space through underscore;
                    // a byte of 130 gives 32 + 130 % 64 = 34, a double quote, which SetAttribute
                    // escapes when the value is saved.
                    secretChars[i] = (char)(32 + randomBytes[i] % 64);
                }
                return new String(secretChars);
            }
        }

        /// <summary>
        /// Updates the add elements already under parent from the dictionary, copies the
        /// indentation it finds, and then inserts the keys that remain between the marker comments.
        /// The dictionary is emptied of every key found in place.
        /// </summary>
        private static void WriteSettings(XmlDocument configDoc, XmlNode parent,  IDictionary<String, String> settings)
        {
            XmlNodeList children = parent.ChildNodes;
            XmlNode parentEndComment = null;
            XmlText lastText = null;
            XmlText whiteSpace = null;

            for (int i = 0; i < children.Count; i++)
            {
                if (children[i] is XmlElement)
                {
                    XmlElement addEl = (XmlElement)children[i];
                    if (addEl.Name.Equals("add"))
                    {
                        String key = addEl.GetAttribute("key");
                        // A key already in the file is updated in place and removed from the
                        // dictionary, so only keys not yet in the file remain for the insertion
                        // loop at the end.
                        if (settings.ContainsKey(key))
                        {
                            addEl.SetAttribute("value", settings[key]);
                            settings.Remove(key);
                        }
                        else
                        {
                            // An add element whose key is not in the dictionary is dropped from
                            // the file.
                            parent.RemoveChild(addEl);
                        }
                        // Copies the text node seen before this element so new entries get the
                        // same line break and indentation as existing ones.
                        if (lastText != null)
                        {
                            whiteSpace = configDoc.CreateTextNode(lastText.InnerText);
                        }
                    }
                }
                else if (children[i] is XmlComment)
                {
                    string commentText = children[i].InnerText;
                    // Case-insensitive match on the closing marker; new entries go just before
                    // this comment.
                    if (commentText.ToLower().Contains(PINSAFE_END_COMMENT.ToLower()))
                    {
                        parentEndComment = children[i];
                        if (lastText != null)
                        {
                            whiteSpace = configDoc.CreateTextNode(lastText.InnerText);
                        }
                    }
                }
                else if (whiteSpace == null && (children[i] is XmlText))
                {
                    lastText = (XmlText)children[i];
                }
            }
            if (whiteSpace == null)
            {
                // With no add elements and no end marker, the last text node seen is used, or a
                // newline followed by four spaces if there was none.
                whiteSpace = lastText == null ? configDoc.CreateTextNode("\n    ") : configDoc.CreateTextNode(lastText.InnerText);
            }

            if (parentEndComment == null)
            {
                // as these settings won't have an end comment before the settings start
                // there is no sensible place to put a start comment if the start comment is also
                // missing. Insert both comments just before the end of the parent node.
                XmlNode lastNode = children[children.Count - 1];
                XmlComment startComment = configDoc.CreateComment(PINSAFE_START_COMMENT);
                // Each insertion uses a clone because an XmlNode can occupy only one position in
                // the tree; inserting the same node twice would only move it.
                parent.InsertBefore(whiteSpace.CloneNode(true), lastNode);
                parent.InsertBefore(startComment, lastNode);

                parentEndComment = configDoc.CreateComment(PINSAFE_END_COMMENT);
                parent.InsertBefore(whiteSpace.CloneNode(true), lastNode);
                parent.InsertBefore(parentEndComment, lastNode);
            }
            // Keys that were not in the file go just before the end marker, each followed by a
            // copy of the captured whitespace, so they accumulate inside the marked block in
            // dictionary order.
            foreach (KeyValuePair<String, String> kvp in settings)
            {
                XmlElement newNode = configDoc.CreateElement("add");
                newNode.SetAttribute("key", kvp.Key);
                newNode.SetAttribute("value", kvp.Value);
                parent.InsertBefore(newNode, parentEndComment);
                parent.InsertBefore(whiteSpace.CloneNode(true), parentEndComment);
            }
        }

        /// <summary>
        /// Loads the target with PreserveWhitespace so unrelated content keeps its layout. Returns
        /// false when the file cannot be parsed, has no root, or is absent while create is false;
        /// with create true a missing file starts as an empty configuration element.
        /// </summary>
        public bool SaveSettings(string location ,bool create = false )
        {
            XmlDocument document = new XmlDocument();
            document.PreserveWhitespace = true;
            XmlElement rootElement;
            if (File.Exists(location))
            {
                using (StreamReader sr = new StreamReader(location))
                {
                    try
                    {
                        document.Load(sr);
                    }
                    catch
                    {
                        return false;
                    }
                }
                rootElement = document.DocumentElement;
                if (rootElement == null)
                {
                    return false;
                }
            }
            else if (create)
            {
                rootElement = document.CreateElement("configuration");
                document.AppendChild(rootElement);
            }
            else
            {
                return false;
            }

            // An appSettings element is appended to the root when none exists, so WriteSettings
            // always has a parent.
            XmlElement settingsElem = rootElement["appSettings"];
            if (settingsElem == null)
            {
                settingsElem = document.CreateElement("appSettings");
                rootElement.AppendChild(settingsElem);
            }

            // Starting from the file's own entries means keys that this class does not manage stay
            // in the dictionary and are written back unchanged.
            Dictionary<String, String> currentSettings = ReadSettings(settingsElem);

            currentSettings[PINSAFE_SERVER] = Server;
            // Numbers and booleans use the invariant culture so the load paths can parse them
            // again; true is written as "True", which Boolean.TryParse accepts.
            currentSettings[PINSAFE_PORT] = Port.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_CONTEXT] = Context;
            currentSettings[PINSAFE_SECRET] = Secret;
            currentSettings[PINSAFE_SSL] = Ssl.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_SHOW_PASSWORD] = ShowPassword.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_SHOW_IMAGE] = ShowTURing.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_AUTO_IMAGE] = AutoShowTURing.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_SHOW_MESSAGE] = ShowMessage.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_AUTO_MESSAGE] = AutoSendMessage.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_IGNORE_CERT_ERRORS] = AcceptSelfSigned.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_COOKIE_SECRET] = CookieSecret;

            // Joins the list with ';' and trims the final separator: ["a","b"] builds "a;b;" and
            // is stored as "a;b". An empty list is stored as "".
            if (excludedPaths != null && excludedPaths.Count > 0)
            {
                StringBuilder buff = new StringBuilder();

                foreach (String exclude in excludedPaths)
                {
                    buff.Append(exclude);
                    buff.Append(";");
                }

                if (buff.Length > 0) buff.Remove(buff.Length - 1, 1);

                currentSettings[PINSAFE_EXCLUDED_PATHS] = buff.ToString();
            }
            else
            {
                currentSettings[PINSAFE_EXCLUDED_PATHS] = "";
            }

            currentSettings[PINSAFE_LOGON_PATH] = LogonUrl;
            currentSettings[PINSAFE_LOGOFF_PATH] = LogoffUrl;
            currentSettings[PINSAFE_CHANGE_PIN_URL] = ChangePinUrl;
            currentSettings[PINSAFE_IDLE_TIME] = IdleTimeSecs.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_ALLOW_UNKNOWN_USERS] = AllowNonPINsafeUsers.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_FILTER_ENABLED] = FilterEnabled.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_AUTHENTICATION_DOMAIN] = AuthenticationDomain;
            
            currentSettings[PINSAFE_USERNAME_FIELD] = UsernameField;
            currentSettings[PINSAFE_USERID_FIELD] = UseridField;
            currentSettings[PINSAFE_OTC_FIELD] = OTCField;
            currentSettings[PINSAFE_BLANK_IMAGE_FOR_UNKNOWN_USER] = ShowBlankImageForUnknownUser.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_IGNORE_DOMAIN_PREFIX] = IgnoreDomainPrefix.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_IGNORE_DOMAIN_SUFFIX] = IgnoreDomainSuffix.ToString(CultureInfo.InvariantCulture);
            // Stored as the enum name, which the case-insensitive Enum.Parse on load turns back
            // into the same value.
            currentSettings[PINSAFE_LOG_LEVEL] = LogLevel.ToString();
            currentSettings[PINSAFE_LOG_TO_FILE] = LogToFile.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_LOG_FILE] = LogFile;

            currentSettings[PINSAFE_CONFIG_SHARED] = ConfigShared.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_CONFIG_COPY_FROM] = ConfigCopyFrom;

            //Client Settings
            currentSettings[PINSAFE_CLIENT_TIMEOUT] = ClientTimeout.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_CLIENT_TLS] = ClientUseTls.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_CLIENT_METHOD] = ClientMethod;
            currentSettings[PINSAFE_IMAGE_METHOD] = ImageMethod;
            currentSettings[PINSAFE_USER_AGENT] = UserAgent;
            currentSettings[PINSAFE_PROXY_URL] = ClientProxyUrl;
            currentSettings[PINSAFE_USE_PROXY] = UseClientProxy.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_ALLOW_REDIRECT] = AllowClientRedirect.ToString(CultureInfo.InvariantCulture);
            currentSettings[PINSAFE_CLIENT_ACCEPT] = ClientAccept;
            currentSettings[PINSAFE_IMAGE_ACCEPT] = ImageAccept;
            currentSettings[PINSAFE_CLIENT_ENCODING] = ClientEncoding;

            // The dictionary must be complete before this call, because WriteSettings removes each
            // key it finds already in the file.
            WriteSettings(document, settingsElem, currentSettings);

            // Moving previous config file to *.bak one
            string backupPath = location + ".bak";
            // The old .bak is deleted first because File.Move throws when the destination exists;
            // only one backup is kept.
            if (File.Exists(backupPath))
            {
                File.Delete(backupPath);
            }
            if (File.Exists(location))
            {
                File.Move(location, backupPath);
            }

            // Write new config file
            using (StreamWriter sw = new StreamWriter(location))
            {
                // If saving throws, false is returned after the original file has already been
                // moved to .bak.
                XmlWriterSettings xmlSettings = new XmlWriterSettings() { Indent = true, IndentChars = "\t" };
                XmlWriter writer = XmlWriter.Create(sw, xmlSettings);

                try
                {
                    document.Save(writer);
                }
                catch
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Resets the connection, display, path, logging and client properties to fixed values.
        /// CookieSecret becomes "", and properties not assigned here keep whatever they held.
        /// </summary>
        public void SetDefaults()
        {
            Server = "localhost";
            Port = 8080;
            Context = "pinsafe";
            Secret = "";
            Ssl = false;
            ShowPassword = false;
            ShowTURing = true;
            ShowMessage = false;
            AcceptSelfSigned = false;
            CookieSecret = "";
            LogonUrl = DEFAULT_LOGIN_URL;
            LogoffUrl = DEFAULT_LOGOFF_URL;
            // Gives three entries, the same list LoadSettings uses when no exclusions are
            // configured.
            ExcludedPaths = DEFAULT_EXCLUSIONS.Split(';');
            IdleTimeSecs = 300;
            AllowNonPINsafeUsers = false;
            FilterEnabled = true;
            AuthenticationDomain = "";
            LogLevel = Logger.LogLevel.None;

            // shared defaults
            ClientTimeout = DEFAULT_CLIENT_TIMEOUT;
            ClientUseTls = DEFAULT_CLIENT_TLS;
            ClientMethod = DEFAULT_CLIENT_METHOD;
            ImageMethod = DEFAULT_IMAGE_METHOD;
            UserAgent = DEFAULT_USER_AGENT;
            ClientProxyUrl = DEFAULT_PROXY_URL;
            UseClientProxy = DEFAULT_USE_PROXY;
            AllowClientRedirect = DEFAULT_ALLOW_REDIRECT;
            ClientAccept = DEFAULT_CLIENT_ACCEPT;
            ImageAccept = DEFAULT_IMAGE_ACCEPT;
            ClientEncoding = DEFAULT_CLIENT_ENCODING;
        }

        /// <summary>
        /// Removes the marked block from the file's appSettings and rewrites the file, keeping the
        /// previous copy as .bak. Load errors are not caught, and a file with no start marker is
        /// still backed up and rewritten.
        /// </summary>
        public void RemoveSettings(string configFile)
        {
            if (File.Exists(configFile))
            {
                XmlDocument document = new XmlDocument();
                document.PreserveWhitespace = true;

                using (StreamReader sr = new StreamReader(configFile))
                using (XmlTextReader tr = new XmlTextReader(sr))
                {
                    document.Load(tr);
                }
                if (document.DocumentElement == null)
                {
                    return;
                }
                XmlElement configElem = document.DocumentElement["appSettings"];
                if (configElem != null)
                {
                    // known turns true at the first start marker. From then on add elements are
                    // removed until the end marker, which is removed and ends the walk; text nodes
                    // and anything before the start marker are kept.
                    bool known = false;
                    XmlNode node = configElem.FirstChild;
                    while (node != null)
                    {
                        if ((node is XmlComment) && !known && node.InnerText.ToLower().Contains(PINSAFE_START_COMMENT.ToLower()))
                        {
                            known = true;
                            // The next sibling is read before RemoveChild, because a removed node
                            // no longer has siblings to follow.
                            XmlNode remove = node;
                            node = remove.NextSibling;
                            configElem.RemoveChild(remove);
                        }
                        else if ((node is XmlElement) && known && node.Name == "add")
                        {
                            XmlNode remove = node;
                            node = remove.NextSibling;
                            configElem.RemoveChild(remove);
                        }
                        else if ((node is XmlComment) && known && node.InnerText.ToLower().Contains(PINSAFE_END_COMMENT.ToLower()))
                        {
                            configElem.RemoveChild(node);
                            node = null;
                        }
                        else
                        {
                            node = node.NextSibling;
                        }
                    }
                }
                // Moving previous config file to *.bak one
                string backupPath = configFile + ".bak";
                // As in SaveSettings, the existing backup is deleted so File.Move can succeed.
                if (File.Exists(backupPath))
                {
                    File.Delete(backupPath);
                }
                File.Move(configFile, backupPath);

                // Write new config file
                using (StreamWriter sw = new StreamWriter(configFile))
                {
                    // Saved through a plain StreamWriter, so the whitespace preserved on load is
                    // written back as it was.
                    document.Save(sw);
                }
            }
        }


        // SHARED SETTINGS

        public static bool SharedConfigFileExists(String serverName, string filename)
        {
            // With a file name, checks that file on the server's share; with a null or empty name,
            // checks that the share folder itself, \\server\PINsafeADFS\, exists.
            if (!String.IsNullOrEmpty(filename))
            {
                return File.Exists(String.Format(CONFIG_SHARE_PATH, serverName, filename));
            }
            else
            {
                return Directory.Exists(String.Format(CONFIG_SHARE_PATH, serverName, ""));
            }
        }

        /// <summary>
        /// Returns settings filled from the named server's shared data file, marked as copied from
        /// that server and not shared themselves, or null when the file cannot be opened or parsed.
        /// </summary>
        public static PINsafeSettings SettingsFromShared(String serverName)
        {
            PINsafeSettings settings = new PINsafeSettings(false);
            if (settings.ReadSettingsFromSharedConfig(serverName))
            {
                settings.ConfigCopyFrom = serverName;
                settings.ConfigShared = false;
                return settings;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Any failure to open, such as a missing share or denied access, returns null instead of
        /// throwing; the caller owns the returned stream and must dispose it.
        /// </summary>
        public static Stream OpenSharedConfig(String serverName, string filename)
        {
            try
            {
                return new FileStream(String.Format(CONFIG_SHARE_PATH, serverName, filename), FileMode.Open, FileAccess.Read);
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true only when the shared file loads and has a root element. On failure the
        /// properties are still reset: from local appSettings when the file cannot be opened,
        /// otherwise through SetDefaults.
        /// </summary>
        public bool ReadSettingsFromSharedConfig(String serverName)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the remote file are not
            // fetched.
            document.XmlResolver = null;
            using (Stream sharedStream = OpenSharedConfig(serverName, STORAGE_FILE))
            {
                if (sharedStream == null)
                {
                    LoadSettings();
                    return false;
                }
                try
                {
                    document.Load(sharedStream);
                }
                catch
                {
                    SetDefaults();
                    return false;
                }
            }

            { 
                XmlElement rootElem = document.DocumentElement;
                if (rootElem == null)
                {
                    SetDefaults();
                    return false;
                }

                bool configChanged = false; // not used for shared settings
                // The root element is passed instead of its appSettings child; ReadSettings
                // searches all descendants, so add entries anywhere in the document are read.
                // configChanged is ignored, so nothing is written back to the share.
                SettingsFromXml(rootElem, ref configChanged);
                return true;
            }
        }

        /// <summary>
        /// Each read creates the folder under the machine-wide application data folder if needed,
        /// so callers always get a path that exists.
        /// </summary>
        public static string CommonDataPath
        {
            get
            {
                string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // STORAGE_DIR starts and ends with a backslash, so the result ends in \Swivel
                // Secure\PINsafe ADFS Filter\ directly under the common application data folder.
                appDataDir += STORAGE_DIR;
                if (!Directory.Exists(appDataDir))
                {
                    Directory.CreateDirectory(appDataDir);
                }
                return appDataDir;
            }
        }

        public static string CommonConfigFile
        {
            // Same file name that ReadSettingsFromSharedConfig opens on a remote server's share.
            get { return CommonDataPath + "\\" + STORAGE_FILE; }
        }

        public static string DefaultLogFile
        {
            get
            {
                // Reading this also creates the data directory through CommonDataPath.
                return CommonDataPath+DEFAULT_LOG_FILE;
            }
        }
    }
}
