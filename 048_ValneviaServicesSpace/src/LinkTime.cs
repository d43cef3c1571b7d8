namespace Valnevia.Services.Space;

/// <summary>
/// Указывает роль объекта в связи
/// </summary>
public enum LinkTime
{
    /// <summary>
    /// Родитель
    /// </summary>
    From,
    /// <summary>
    /// Потомок
    /// </summary>
    To
}
