// Strongly typed access to Resources.resx (the strings the commands, measures and manager parts read).
using System.Globalization;
using System.Resources;

namespace Valnevia.Data.Strings.Properties
{
    public class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("Valnevia.Data.Strings.Properties.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        public static string BeginMustBeLessThanEnd => ResourceManager.GetString("BeginMustBeLessThanEnd", resourceCulture);
        public static string NotSupportedArgumentValue => ResourceManager.GetString("NotSupportedArgumentValue", resourceCulture);
        public static string ParameterValueMustBeInRange => ResourceManager.GetString("ParameterValueMustBeInRange", resourceCulture);
        public static string TimeZone => ResourceManager.GetString("TimeZone", resourceCulture);
        public static string FromLaterThenTo => ResourceManager.GetString("FromLaterThenTo", resourceCulture);
        public static string SystemTime => ResourceManager.GetString("SystemTime", resourceCulture);
        public static string EMProductName => ResourceManager.GetString("EMProductName", resourceCulture);
        public static string Object => ResourceManager.GetString("Object", resourceCulture);
    }
}
