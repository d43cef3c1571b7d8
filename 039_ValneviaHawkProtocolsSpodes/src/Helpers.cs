/*
 * Extension wrappers that let callers name the object class as a SpodesClass where the Gurux DLMS
 * client and object collection take ObjectType. Each one casts the class to ObjectType and passes
 * every other argument through unchanged, so a SpodesClass value stands for the ObjectType member
 * with the same number.
 */
using Gurux.DLMS;
using Gurux.DLMS.Enums;
using Gurux.DLMS.Objects;

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Вызовы клиента DLMS с классом объекта, заданным как <see cref="SpodesClass"/>.
/// </summary>
internal static class Helpers
{
    public static GXDLMSObject? FindOrCreate(this GXDLMSClient client, SpodesClass cid, string ln)
        => client.FindOrCreate((ObjectType)cid, ln);

    public static GXDLMSObject? FindByLN(this GXDLMSObjectCollection objects, SpodesClass cid, string ln)
        => objects.FindByLN((ObjectType)cid, ln);

    public static byte[][] ReadRowsByRange(this GXDLMSClient client, GXDLMSProfileGeneric pg, object from, object to,
        SpodesClass cid, string ln, byte attr)
        => client.ReadRowsByRange(pg, from, to, (ObjectType)cid, ln, attr);

    /// <summary>
    /// Unlike the plain range read, the bounds here are DateTimeOffset, and filterValue is passed
    /// on as the extra column filter.
    /// </summary>
    public static byte[][] ReadRowsByRangeAndColumn(this GXDLMSClient client, GXDLMSProfileGeneric pg, DateTimeOffset from, DateTimeOffset to,
        SpodesClass cid, string ln, byte attr, object filterValue)
        => client.ReadRowsByRangeAndColumn(pg, from, to, (ObjectType)cid, ln, attr, filterValue);
}
