// Strongly typed access to Resources.resx (messages of the measure requests).
using System.Globalization;
using System.Resources;

namespace Valnevia.Measures.Properties
{
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager =>
            resourceMan ??= new ResourceManager("Valnevia.Measures.Properties.Resources", typeof(Resources).Assembly);

        internal static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        internal static string SourceOfMeteringWithIdNotFound => ResourceManager.GetString("SourceOfMeteringWithIdNotFound", resourceCulture);
        internal static string BeginMustBeLessThanEnd => ResourceManager.GetString("BeginMustBeLessThanEnd", resourceCulture);
        internal static string BeginningOfTheIntervalIsGreaterThanEnd => ResourceManager.GetString("BeginningOfTheIntervalIsGreaterThanEnd", resourceCulture);
        internal static string BeginCannotBeGreaterThenEnd => ResourceManager.GetString("BeginCannotBeGreaterThenEnd", resourceCulture);
        internal static string ArgumentsMustBeAtSameUtcOffset => ResourceManager.GetString("ArgumentsMustBeAtSameUtcOffset", resourceCulture);
        internal static string RequestedInterval => ResourceManager.GetString("RequestedInterval", resourceCulture);
        internal static string RequestedObjects => ResourceManager.GetString("RequestedObjects", resourceCulture);
        internal static string RequestedChannels => ResourceManager.GetString("RequestedChannels", resourceCulture);
        internal static string Averaging => ResourceManager.GetString("Averaging", resourceCulture);
    }
}
