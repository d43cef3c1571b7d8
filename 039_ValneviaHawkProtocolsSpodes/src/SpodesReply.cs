using Gurux.DLMS;

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>Ответ на команду Spodes при чтении.</summary>
/// <remarks>
/// Контейнер для хранения типов и значений считанных параметров.
/// </remarks>
public sealed class SpodesReply
{
    internal List<object?> NewValues;
    internal int ReceivedCount;
    internal SpodesParamId? ParamId;
    internal int ServiceError { get; set; }
    internal string ServiceErrorMessage { get; set; }
    private readonly GXReplyData _replyData;

    /// <summary>Создает ответ на команду Spodes без конкретного параметра.</summary>
    /// <remarks>
    /// Конструктор создает новый экземпляр передачи ответов от счетчика.
    /// </remarks>
    public SpodesReply()
    {
        _replyData = new GXReplyData();
        // NewValues starts empty so HasNewValues is false until values are added.
        NewValues = [];
        ParamId = null;
    }

    /// <summary>Создает ответ на команду Spodes с конкретным параметром.</summary>
    /// <param name="paramId">Идентификатор параметра.</param>
    /// <remarks>
    /// Конструктор создает новый экземпляр передачи ответов от счетчика для конкретного параметра.
    /// </remarks>
    public SpodesReply(SpodesParamId paramId)
    {
        _replyData = new GXReplyData();
        NewValues = [];
        ParamId = paramId;
    }

    /// <summary>
    /// Only the reader's data is cleared; NewValues and ReceivedCount keep their contents.
    /// </summary>
    public void Clear()
    {
        _replyData.Clear();
    }

    /// <summary>
    /// The reply is complete when the reader reports no more data.
    /// </summary>
    public bool IsFull => !_replyData.IsMoreData;
    /// <summary>
    /// The reader's error code is cast directly to SpodesResult.
    /// </summary>
    public SpodesResult Result => (SpodesResult)_replyData.Error;
    public string ErrorMessage => _replyData.ErrorMessage;
    public ReadOnlySpan<byte> Data => _replyData.Data.AsSpan();
    internal GXReplyData ReplyData => _replyData;
    /// <summary>❗Все помеченные свойства получать должен только после полного ответа (<see cref="IsFull"/>) </summary>
    public bool HasNewValues => NewValues != null && NewValues.Count > 0;
    public int TotalCount => _replyData.TotalCount;
    /// <summary>
    /// Counts values taken from the reply, set by the code that processes it, not by the reader.
    /// </summary>
    public int ProcessedCount => ReceivedCount;
}
