using Valnevia.Hawk.Protocols.Spodes.Properties;

namespace Valnevia.Hawk.Protocols.Spodes;

/// <summary>
/// Некорректный размер списка
/// </summary>
public class SpodesTooManyItemsInList
(
    int count,
    int maxCount,
    string listName
)
    : SpodesException(string.Format(Resources.TooManyItemInList, count, maxCount, listName))
{
    /// <summary>
    /// Наименование списка
    /// </summary>
    public string ListName { get; set; } = listName;

    /// <summary>
    /// Количество элементов в списке
    /// </summary>
    public int Count { get; set; } = count;

    /// <summary>
    /// Максимально допустимое количество элементов в списке
    /// </summary>
    public int MaxCount { get; set; } = maxCount;
}
