/*
 * Converts between the protocol's parameter identifiers and the Gurux pairs of object and
 * attribute index, and matches those pairs back to identifiers. ToGXPids builds the list that Find
 * later searches, and SameId is the equality rule both share.
 */
using Gurux.DLMS;
using Gurux.DLMS.Objects;


namespace Valnevia.Hawk.Protocols.Spodes;

internal static class ListSpodesParamIdExtensions
{
    public static List<KeyValuePair<GXDLMSObject, int>> ToGXPids(this List<SpodesParamId> paramIds, GXDLMSClient client)
    {
        var gxPids = new List<KeyValuePair<GXDLMSObject, int>>(paramIds.Count);

        foreach (var item in paramIds)
        {
            // FindOrCreate may return null. Such ids are skipped, so the result can be shorter
            // than the input and positions need not line up with paramIds.
            var entry = client.FindOrCreate(item.Cid, item.LN);

            if (entry != null)
            {
                gxPids.Add(new(entry, item.Attr));
            }
        }

        return gxPids;
    }

    public static bool SameId(this KeyValuePair<GXDLMSObject, int> gxPid, SpodesParamId paramId)
    {
        // A pair matches only if the logical name, the class code and the attribute index are all
        // equal.
        return gxPid.Key.LogicalName == paramId.LN && (int)gxPid.Key.ObjectType == (byte)paramId.Cid && gxPid.Value == paramId.Attr;
    }

    public static KeyValuePair<GXDLMSObject, int>? Find(this List<KeyValuePair<GXDLMSObject, int>> gxPids, SpodesParamId paramId, out int index)
    {
        // Linear search that returns the first match.
        for (var i = 0; i < gxPids.Count; i++)
        {
            if (gxPids[i].SameId(paramId))
            {
                index = i;
                return gxPids[i];
            }
        }

        // When nothing matches, index is -1 and the result is null.
        index = -1;
        return null;
    }

    public static SpodesParamId ToSpodesParamId(this GXKeyValuePair<GXDLMSObject, GXDLMSCaptureObject> capturedObject)
    {
        return new SpodesParamId((SpodesClass)(byte)capturedObject.Key.ObjectType, capturedObject.Key.LogicalName, (byte)capturedObject.Value.AttributeIndex);
    }
}
