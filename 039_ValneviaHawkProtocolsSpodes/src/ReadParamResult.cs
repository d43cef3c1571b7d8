namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Результат чтения параметра из счётчика
/// </summary>
public record ReadParamResult
{
    /// <summary>
    /// Создать
    /// </summary>
    public ReadParamResult( SpodesParamId id, object? value, ReadParamResultCode readResult = ReadParamResultCode.Ok )
    {
        Id = id;
        // Value is always null for results built through Error, so check ReadResult before reading
        // it.
        Value = value;
        // ReadResult defaults to Ok, so a construction without a code means a successful read.
        ReadResult = readResult;
    }

    /// <summary>
    /// Создать с ошибкой
    /// </summary>
    public static ReadParamResult Error( SpodesParamId id, ReadParamResultCode readResult )
        => new( id, value: null, readResult );

    /// <summary>
    /// Идентификатор параметра
    /// </summary>
    public SpodesParamId Id { get; init; }

    /// <summary>
    /// Значение
    /// </summary>
    public object? Value { get; init; }

    /// <summary>
    /// Результат чтения
    /// </summary>
    public ReadParamResultCode ReadResult { get; init; }
}
