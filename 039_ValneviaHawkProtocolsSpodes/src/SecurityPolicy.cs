namespace Valnevia.Hawk.Protocols.Spodes
{
	/// <summary>
	/// Политика безопасности при установлении соединения
	/// </summary>
	public enum SecurityPolicy : byte
	{
		/// <summary>
		/// AuthenticationEncryption equals Authentication | Encryption numerically.
		/// </summary>
		None = 0x00,
		Authentication = 0x01,
		Encryption = 0x02,
		AuthenticationEncryption = 0x03
	}
}
