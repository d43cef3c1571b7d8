namespace Valnevia.Data
{
    /// <summary>
    /// Режим поиска объктов в основной базе данных системы Valnevia SCADA
    /// </summary>
    public enum SearchMode
    {
        /// <summary>
        /// Рекурсивный поиск объектов
        /// </summary>
        Recursive = 1,
        /// <summary>
        /// Поиск объектов на одном уровне вложенности
        /// </summary>
        OneLevel = 0
    }
}
