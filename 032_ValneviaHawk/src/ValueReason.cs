namespace Valnevia.Hawk;

/// <summary>
/// Причина создания значения тега
/// </summary>
public enum ValueReason : byte
{
    /// <summary>
    /// Периодически заданный срок
    /// </summary>
    Period,

    /// <summary>
    /// Запрошено
    /// </summary>
    Query,

    /// <summary>
    /// Здачитали сканированием
    /// </summary>
    Scan,
}
