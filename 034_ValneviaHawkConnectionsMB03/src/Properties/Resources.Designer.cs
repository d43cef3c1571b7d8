using System.Globalization;
using System.Resources;

namespace Valnevia.Hawk.Connections.MB03.Properties;

/// <summary>
/// Strings of Resources.resx, embedded as Valnevia.Hawk.Connections.MB03.Properties.Resources.
/// </summary>
internal static class Resources
{
    private static ResourceManager _resourceManager;

    internal static ResourceManager ResourceManager =>
        _resourceManager ??= new ResourceManager("Valnevia.Hawk.Connections.MB03.Properties.Resources", typeof(Resources).Assembly);

    internal static CultureInfo Culture { get; set; }

    internal static string BleScanning => ResourceManager.GetString("BleScanning", Culture);

    internal static string NeighborGet => ResourceManager.GetString("NeighborGet", Culture);

    internal static string AppAddressRequest => ResourceManager.GetString("AppAddressRequest", Culture);

    internal static string EnergyScanReport => ResourceManager.GetString("EnergyScanReport", Culture);

    internal static string EnergyScanNotReport => ResourceManager.GetString("EnergyScanNotReport", Culture);

    internal static string ActiveScanReport => ResourceManager.GetString("ActiveScanReport", Culture);

    internal static string ActiveScanNotReport => ResourceManager.GetString("ActiveScanNotReport", Culture);

    internal static string ActiveScanedReports => ResourceManager.GetString("ActiveScanedReports", Culture);
}
