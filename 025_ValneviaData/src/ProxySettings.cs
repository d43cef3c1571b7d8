/*
 * Holds a proxy's protocol, host, port and optional credentials, all fixed at construction. One
 * constructor takes the protocol directly and defaults it to HTTP; the other works it out from a
 * URL string.
 */
using Valnevia.Data.Net;

namespace Valnevia.Data
{
    public class ProxySettings
    {
        public ProxySettings(string host, int port, ProxyProtocolType protocol = ProxyProtocolType.HTTP, NetCredentials credentials = null)
        {
            Protocol = protocol;
            Host = host;
            Port = port;
            Credentials = credentials;
        }

        public ProxySettings(string url, int port, NetCredentials credentials = null)
        {
            ProxyProtocolType protocol;
            string host;
            // If ProxyUtils finds a protocol in the URL, the host it extracts is used; otherwise
            // the whole string becomes the host and HTTP is assumed.
            if (ProxyUtils.TryGetProxyProtocol(url, out protocol, out host))
            {
                Host = host;
                Protocol = protocol;
            }
            else
            {
                Host = url;
                Protocol = ProxyProtocolType.HTTP;
            }
            Port = port;
            Credentials = credentials;
        }

        public ProxyProtocolType Protocol { get; private set; }

        public string Host { get; private set; }

        public int Port { get; private set; }

        public NetCredentials Credentials { get; private set; }
    }
}
