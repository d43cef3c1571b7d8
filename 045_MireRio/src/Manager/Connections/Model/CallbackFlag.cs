/*
 * Tests single bits of a uint flag word: the values 1, 2, 4, 8, 16, 32 and 128 each have one
 * predicate, which is true when that bit is set, whatever the other bits hold.
 */
namespace MireRio.Manager.Connections.Model;

public static class CallbackFlag
{
    private const uint cCallback = 1;
    private const uint cValue = 2;
    private const uint cUpdated = 4;
    private const uint cSave = 8;
    private const uint cQuality = 16;
    private const uint cTimestamp = 32;
    /// <summary>
    /// 64 is skipped, so no method here tests that bit.
    /// </summary>
    private const uint cChangeOnly = 128;

    public static bool Callback(uint Flag) => (Flag & cCallback) != 0;
    public static bool Value(uint Flag) => (Flag & cValue) != 0;
    public static bool Updated(uint Flag) => (Flag & cUpdated) != 0;
    public static bool Save(uint Flag) => (Flag & cSave) != 0;
    public static bool Quality(uint Flag) => (Flag & cQuality) != 0;
    public static bool Timestamp(uint Flag) => (Flag & cTimestamp) != 0;
    public static bool ChangeOnly(uint Flag) => (Flag & cChangeOnly) != 0;
}
