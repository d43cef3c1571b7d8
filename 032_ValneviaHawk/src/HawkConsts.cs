#nullable enable

namespace Valnevia.Hawk;

/// <summary>
/// Shared constants for driver-specific result codes that sit above the common range.
/// </summary>
static class HawkConsts {


    /// <summary>
    /// Можно ли под этот код ошибки форматировать произвольные сообщения,<br/>
    /// потребитель этих данных должен уметь обрабатывать поле Info результата опроса и выводить кастомные сообщения
    /// </summary>
    public const short CustomCommandErrorCode = 100;
}
