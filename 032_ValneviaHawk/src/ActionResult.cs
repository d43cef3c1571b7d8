namespace Valnevia.Hawk;

/// <summary>
/// Результат выполнения действия (метода) прибора.
/// </summary>
public sealed record ActionResult(CommunicationResult CommResult, ParamId ActionId, DateTimeOffset Timestamp, ActionResultCode ExecuteResult = ActionResultCode.Success)
    : ResultBase(CommResult);
