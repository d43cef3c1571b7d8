/*
 * Address and TCP port of an endpoint; ClientMode starts as true.
 */
using System;

namespace Valnevia.Data.Routing;

[Serializable]
public class IpPoint
{
    public IpPoint()
    {
        ClientMode = true;
    }

    public string IPAddress { get; set; }
    public int TcpPort { get; set; }
    public bool ClientMode { get; set; }
}
