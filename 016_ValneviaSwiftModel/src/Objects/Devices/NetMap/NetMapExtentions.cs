/*
 * Turns a connection quality into the localized text shown for it, taken from the string
 * resources.
 */
using Valnevia.Swift.Strings.Properties;

namespace Valnevia.Swift.Model.Objects.Devices.NetMap
{
  public static class NetMapExtentions
  {
    public static string ToLocString(this ConnectQuality value)
    {
      switch (value)
      {
        case ConnectQuality.Excellent: return Resources.ExcellentConnectQuality;
        case ConnectQuality.Gone: return Resources.GoneConnectQuality;
        case ConnectQuality.Good: return Resources.GoodConnectQuality;
        case ConnectQuality.Bad: return Resources.BadConnectQuality;
        // Values without a resource string fall back to the enum member name.
        default: return value.ToString();
      }
    }
  }

}
