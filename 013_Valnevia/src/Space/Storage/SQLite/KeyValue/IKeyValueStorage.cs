namespace Valnevia.Space.Storage.SQLite.KeyValue;

/// <summary>
/// Интерфейс для взаимодействия с хранилищем <see cref="KeyValuePair"/>.
/// </summary>
public interface IKeyValueStorage
{
  /// <summary>
  /// Попытка получить значение.
  /// </summary>
  byte[] Get(string key);

  /// <summary>
  /// Добавление или обновление.
  /// </summary>
  void AddOrUpdate(string key, byte[] value);
}
