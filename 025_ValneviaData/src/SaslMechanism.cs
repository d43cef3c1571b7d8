namespace Valnevia.Data
{
  /// <summary>
  /// Выбор механизма идентификации и аутентификации.
  /// </summary>
  public enum SaslMechanism : byte
  {
    /// <summary>
    /// Автоопределение метода аутентификации
    /// </summary>
    Auto,
    /// <summary>
    /// Аутентификация передачей пароля в открытом виде.
    /// </summary>
    Plain,
    /// <summary>
    /// Microsoft-вариант аутентификации, аналогичный PLAIN.
    /// </summary>
    Login,
    /// <summary>
    /// Аутентификация методом Microsoft NTLM
    /// </summary>
    NTLM,
    /// <summary>
    /// Аутентификация методом запрос-ответ.
    /// </summary>
    CRAM_MD5,
  }
}
