namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Результат записи параметра.
/// </summary>
/// <param name="id">Идентификатор параметра.</param>
/// <param name="writeResult">Результат записи параметра.</param>
public sealed record WriteParamResult(SpodesParamId id, WriteParamResultCode writeResult);
