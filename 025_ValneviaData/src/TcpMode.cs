/*
 * Whether a TCP endpoint acts as server or client.
 */
namespace Valnevia.Data
{
  public enum TcpMode
  {
    Server,
    Client,
  }
}
