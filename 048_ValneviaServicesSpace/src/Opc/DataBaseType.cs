namespace Valnevia.Services.Space.Opc;

/// <summary>
/// Тип БД в Конфигураторе
/// </summary>
public enum DataBaseType
{
    /// <summary>
    /// База данных не указана
    /// </summary>
    dbNone = -1,
    /// <summary>
    /// dbJet
    /// </summary>
    dbJet,
    /// <summary>
    /// dbSqlCe
    /// </summary>
    dbSqlCe,
    /// <summary>
    /// dbSql
    /// </summary>
    dbSql,

    /// <summary>
    /// Selects PostgreSQL, whose connections go through the wrapper that strips square brackets
    /// from command text.
    /// </summary>
    dbPostgreSql
}
