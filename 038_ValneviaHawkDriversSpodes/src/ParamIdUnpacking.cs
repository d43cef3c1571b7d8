using Valnevia.Hawk.Protocols.Spodes;

namespace Valnevia.Hawk.Drivers.Spodes;

public static partial class ParamIdExtensions
{
    /// <summary>
    /// Unpacks an identifier made by ToParamId: class in the top byte, then the six
    /// logical-name groups, then the attribute in the low byte.
    /// </summary>
    public static void ToSpodes(this ParamId paramId, out SpodesClass cid, out string ln, out byte attr)
    {
        ulong id = paramId.Id;
        attr = (byte)id;
        cid = (SpodesClass)(byte)(id >> 56);
        ln = $"{(byte)(id >> 48)}.{(byte)(id >> 40)}.{(byte)(id >> 32)}.{(byte)(id >> 24)}.{(byte)(id >> 16)}.{(byte)(id >> 8)}";
    }
}
