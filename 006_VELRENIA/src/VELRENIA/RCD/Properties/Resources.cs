/*
 * Typed accessors for the program's localized interface strings. Each property looks up its own
 * key in the embedded resources through one lazily created ResourceManager, and uses Culture when
 * it is set. The values feed the operation names and prompts shown to the user, so a property's
 * text depends on the culture in force at the moment it is read.
 */
namespace VELRENIA.RCD.Properties
{
    /// <summary>
    /// Strings of Resources.resx, embedded as VELRENIA.RCD.Properties.Resources.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager _resourceManager;

        /// <summary>
        /// The manager is created on first access and reused afterwards. The base name must match
        /// the embedded resource name, or every lookup fails.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager =>
            _resourceManager ??= new global::System.Resources.ResourceManager("VELRENIA.RCD.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// While this is null, GetString uses the calling thread's current UI culture at the time
        /// of each read. Setting it changes all later lookups, but strings already read are not
        /// refreshed.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Each read performs a fresh lookup, with nothing cached here. The key string, not the
        /// property name, is what gets looked up: renaming a property leaves its lookup intact,
        /// while a key renamed in Resources.resx makes the property return null.
        /// </summary>
        public static string AreYouSure => ResourceManager.GetString("AreYouSure", Culture);
        public static string CheckingAddressOdRemoteRadioModule => ResourceManager.GetString("CheckingAddressOdRemoteRadioModule", Culture);
        public static string CheckingAddressOfLocalRadioModule => ResourceManager.GetString("CheckingAddressOfLocalRadioModule", Culture);
        public static string CheckingSleepPeriod => ResourceManager.GetString("CheckingSleepPeriod", Culture);
        public static string CheckingUpdatePeriod => ResourceManager.GetString("CheckingUpdatePeriod", Culture);
        public static string ClosePort => ResourceManager.GetString("ClosePort", Culture);
        public static string Error => ResourceManager.GetString("Error", Culture);
        public static string NothingToSend => ResourceManager.GetString("NothingToSend", Culture);
        public static string OpenPort => ResourceManager.GetString("OpenPort", Culture);
        public static string ReadAddressOfLocalRadioModule => ResourceManager.GetString("ReadAddressOfLocalRadioModule", Culture);
        public static string ReadAddressOfLocalRadioModuleROM => ResourceManager.GetString("ReadAddressOfLocalRadioModuleROM", Culture);
        public static string ReadAddressOfRemoteRadioModule => ResourceManager.GetString("ReadAddressOfRemoteRadioModule", Culture);
        public static string ReadAddressOfRemoteRadioModuleROM => ResourceManager.GetString("ReadAddressOfRemoteRadioModuleROM", Culture);
        public static string ReadDataUpdatePeriod => ResourceManager.GetString("ReadDataUpdatePeriod", Culture);
        public static string ReadNoiseLevel => ResourceManager.GetString("ReadNoiseLevel", Culture);
        public static string ReadSleepPeriod => ResourceManager.GetString("ReadSleepPeriod", Culture);
        public static string ReadSoftwareVersion => ResourceManager.GetString("ReadSoftwareVersion", Culture);
        public static string ReloadProgress => ResourceManager.GetString("ReloadProgress", Culture);
        public static string SaveConfiuration => ResourceManager.GetString("SaveConfiuration", Culture);
        public static string SentToNadezhdaCount => ResourceManager.GetString("SentToNadezhdaCount", Culture);
        public static string WriteAddressOfLocalRadioModule => ResourceManager.GetString("WriteAddressOfLocalRadioModule", Culture);
        public static string WriteAddressOfRemoteRadioModule => ResourceManager.GetString("WriteAddressOfRemoteRadioModule", Culture);
        public static string WriteCommandHint => ResourceManager.GetString("WriteCommandHint", Culture);
        public static string WriteCommandHint2 => ResourceManager.GetString("WriteCommandHint2", Culture);
        public static string WriteRefreshPeriod => ResourceManager.GetString("WriteRefreshPeriod", Culture);
        public static string WriteSleepPeriod => ResourceManager.GetString("WriteSleepPeriod", Culture);
        public static string WriteYearManufacture => ResourceManager.GetString("WriteYearManufacture", Culture);
    }
}
