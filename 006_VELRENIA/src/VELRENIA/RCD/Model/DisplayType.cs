using System.ComponentModel;

namespace VELRENIA.RCD.Model
{
    /// <summary>
    /// Kind of DP-01 screen layout; stored in two bits of the network address.
    /// </summary>
    public enum DisplayType
    {
        [Description("-")]
        dtUnknown = 0,
        [Description("General")]
        dtGeneral = 1,
        [Description("Extended")]
        dtExtended = 2
    }
}
