using Gurux.DLMS.Objects;

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Запись элемента
/// </summary>
internal sealed record ReadItem(GXDLMSObject Object, byte Attr);
