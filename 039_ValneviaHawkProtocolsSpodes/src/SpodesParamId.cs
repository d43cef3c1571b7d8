namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Идентификатор параметра счетчиков СПОДЭС
/// </summary>
public sealed record SpodesParamId( SpodesClass Cid, string LN, byte Attr )
{
    /// <inheritdoc/>
    public override string ToString()
        => $"CID={(byte)Cid};LN={LN};Att={Attr}";
}
