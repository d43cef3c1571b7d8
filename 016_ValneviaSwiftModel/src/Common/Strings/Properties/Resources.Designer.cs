namespace Common.Strings.Properties
{
    /// <summary>
    /// Strings of the resource file beside this class.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("Common.Strings.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string Add => ResourceManager.GetString("Add", Culture);
        public static string Checking => ResourceManager.GetString("Checking", Culture);
        public static string Close => ResourceManager.GetString("Close", Culture);
        public static string Confirmation => ResourceManager.GetString("Confirmation", Culture);
        public static string Day => ResourceManager.GetString("Day", Culture);
        public static string DeviceAddress => ResourceManager.GetString("DeviceAddress", Culture);
        public static string DeviceType => ResourceManager.GetString("DeviceType", Culture);
        public static string Enable => ResourceManager.GetString("Enable", Culture);
        public static string Error => ResourceManager.GetString("Error", Culture);
        public static string Export => ResourceManager.GetString("Export", Culture);
        public static string FromGreaterThenToErrorMessage => ResourceManager.GetString("FromGreaterThenToErrorMessage", Culture);
        public static string Import => ResourceManager.GetString("Import", Culture);
        public static string LoadingDictionary => ResourceManager.GetString("LoadingDictionary", Culture);
        public static string NoData => ResourceManager.GetString("NoData", Culture);
        public static string Ok => ResourceManager.GetString("Ok", Culture);
        public static string Remove => ResourceManager.GetString("Remove", Culture);
        public static string Saving => ResourceManager.GetString("Saving", Culture);
        public static string Season => ResourceManager.GetString("Season", Culture);
        public static string Summer => ResourceManager.GetString("Summer", Culture);
        public static string Thresholds => ResourceManager.GetString("Thresholds", Culture);
        public static string UnknownDisplayConfig => ResourceManager.GetString("UnknownDisplayConfig", Culture);
        public static string Week => ResourceManager.GetString("Week", Culture);
        public static string Winter => ResourceManager.GetString("Winter", Culture);
        public static string WrongDataFormat => ResourceManager.GetString("WrongDataFormat", Culture);
    }
}
