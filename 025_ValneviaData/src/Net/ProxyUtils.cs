using System;

namespace Valnevia.Data.Net;

public static class ProxyUtils
{
    public static bool TryGetProxyProtocol(string url, out ProxyProtocolType protocol, out string host)
    {
        string[] split = url.Split(
#if NETSTANDARD
                new[] { "://" }, StringSplitOptions.None);
#else
            "://");
#endif

        if (split.Length != 2)
        {
            protocol = ProxyProtocolType.UNKNOWN;
            host = String.Empty;
            return false;
        }

        host = split[1];

        protocol = split[0].ToLower() switch
        {
            "http" => ProxyProtocolType.HTTP,
            "https" => ProxyProtocolType.HTTPS,
            "socks4" => ProxyProtocolType.SOCKS4,
            "socks4a" => ProxyProtocolType.SOCKS4a,
            "socks5" => ProxyProtocolType.SOCKS5,
            _ => ProxyProtocolType.UNKNOWN
        };
        return protocol != ProxyProtocolType.UNKNOWN;
    }
}
