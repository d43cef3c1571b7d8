namespace Valnevia.Swift.Model.Objects.Channels
{
	/// <summary>
	/// Режимы TCP.
	/// </summary>
	public enum TcpMode
	{
		/// <summary>
		/// Сервер в режиме TCP.
		/// </summary>
		Server,

		/// <summary>
		/// Клиент в режиме TCP.
		/// </summary>
		Client,
	}
}
