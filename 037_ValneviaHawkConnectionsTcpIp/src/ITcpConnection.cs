namespace Valnevia.Hawk.Connections.TcpIp
{
    /// <summary>
    /// Открытое TCP-соединение
    /// </summary>
    public interface ITcpConnection : IConnection
    {
        /// <summary>
        /// True only while the underlying socket reports that it is connected.
        /// </summary>
        public bool IsConnected { get; }
    }
}
