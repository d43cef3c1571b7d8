namespace VELRENIA.Model.Properties
{
    /// <summary>
    /// Strings of the resource file beside this class.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("VELRENIA.Model.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string OBISCodeWrongFormat => ResourceManager.GetString("OBISCodeWrongFormat", Culture);
        public static string UnexpectedIndex => ResourceManager.GetString("UnexpectedIndex", Culture);
    }
}
