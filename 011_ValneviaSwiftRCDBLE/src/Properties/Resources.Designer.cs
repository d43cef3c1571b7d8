using System.Globalization;
using System.Resources;

namespace Valnevia.Swift.RCD.BLE.Properties;

/// <summary>
/// Strings of Resources.resx, embedded as Valnevia.Swift.RCD.BLE.Properties.Resources.
/// </summary>
internal static class Resources
{
    private static ResourceManager _resourceManager;

    internal static ResourceManager ResourceManager =>
        _resourceManager ??= new ResourceManager("Valnevia.Swift.RCD.BLE.Properties.Resources", typeof(Resources).Assembly);

    internal static CultureInfo Culture { get; set; }

    internal static string Error => ResourceManager.GetString("Error", Culture);

    internal static string FactoryMode => ResourceManager.GetString("FactoryMode", Culture);

    internal static string MB03 => ResourceManager.GetString("MB03", Culture);

    internal static string Title_AppName => ResourceManager.GetString("Title_AppName", Culture);
}
