/*
 * Packs a SPODES class, logical name and attribute into one 64-bit ParamId, and turns a ParamId
 * back into a SpodesParamId.
 */
using System;
using Valnevia.Hawk.Protocols.Spodes;

namespace Valnevia.Hawk.Drivers.Spodes;
public static partial class ParamIdExtensions
{

    public static SpodesParamId ToSpodes(this ParamId paramId)
    {
        ToSpodes(paramId, out var cid, out var ln, out var attr);
        return new SpodesParamId(cid, ln, attr);
    }

    /// <summary>
    /// Layout from high to low byte is class id, six name bytes, then attribute. For example,
    /// "1.0.32.7.0.255" with attribute 2 fills the low seven bytes with 1,0,32,7,0,255,2. Names
    /// with fewer than six groups, or with a group above 255, throw.
    /// </summary>
    public static ParamId ToParamId(this SpodesClass cid, string ln, byte attr)
    {
        ulong paramId = (uint)cid;
        paramId <<= 8;
        var lnValue = ln.AsSpan();
        for (int i = 0; i < 5; i++)
        {
            var index = lnValue.IndexOf('.');
            paramId += byte.Parse(lnValue[..index]);
            paramId <<= 8;
            lnValue = lnValue[(index + 1)..];
        }
        paramId += byte.Parse(lnValue);
        paramId <<= 8;
        paramId += attr;
        return new ParamId(paramId);
    }

    public static ParamId ToParamId(this SpodesParamId pid)
    {
        return pid.Cid.ToParamId(pid.LN, pid.Attr);
    }
}
