namespace Valnevia.Services.Space.StorageLite;

/// <summary>
/// Управление транзакциями.
/// </summary>
internal interface ISpaceStorageTransactor
{
  /// <summary>
  /// Запустить транзакцию.
  /// </summary>
  void BeginTransaction();

  /// <summary>
  /// Сохранить транзакцию.
  /// </summary>
  void CommitTransaction();

  /// <summary>
  /// Откатить транзакцию.
  /// </summary>
  void RollbackTransaction();
}
