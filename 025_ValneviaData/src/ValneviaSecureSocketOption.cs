namespace Valnevia.Data 
{
  /// <summary>
  /// Выбор режима безопасного соединения.
  /// См. описание MailKit.Security.SecureSocketOption для соответствующих кейсов.
  /// </summary>
  public enum ValneviaSecureSocketOption : byte
  {
    /// <summary>
    /// Byte-backed, so the order fixes the stored numbers. Add new members at the end.
    /// </summary>
    None,
    Ssl,
    Auto,
    StartTls,
    StartTlsWhenAvailable
  }
}
