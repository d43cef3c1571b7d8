namespace Valnevia.Services.Space;

/// <summary>
/// Результат валидации.
/// </summary>
public enum ValidationResult
{
    /// <summary>
    ///Значение является корректным
    /// </summary>
    Valid,
    /// <summary>
    /// Значение является некорректным
    /// </summary>
    Invalid,
    /// <summary>
    ///Значение выходит за допустимы пределы.
    /// </summary>
    OutOfRange,
    /// <summary>
    ///Значение слишком длинное
    /// </summary>
    TooLong,
    /// <summary>
    ///Значение слишком короткое
    /// </summary>
    TooShort
}
