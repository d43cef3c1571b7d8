/*
 * Proxy protocols stored in a byte: values 0 to 4, and UNKNOWN set to 255.
 */
namespace Valnevia.Data
{
  public enum ProxyProtocolType : byte
  {
    HTTP,
    HTTPS,
    SOCKS4,
    SOCKS4a,
    SOCKS5,
    UNKNOWN = 255
  }
}
