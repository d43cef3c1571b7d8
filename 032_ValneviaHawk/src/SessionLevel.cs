namespace Valnevia.Hawk;


/// <summary>
/// Access level for a session, from Low to High; values are ordered by growing rights.
/// </summary>
public enum SessionLevel
{
    /// <summary>
    /// Чтение некоторых данных
    /// </summary>
    Low = 0x0,

    /// <summary>
    /// Чтение и запись некоторых данных
    /// </summary>
    Normal = 0x1,

    /// <summary>
    /// Доступ ко всем параметрам чтения и записи
    /// </summary>
    High = 0x2
}
