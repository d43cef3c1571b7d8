/*
 * A TCP endpoint labelled with a device name and serial number, plus a wrapper holding a list of
 * such routes.
 */
using System;
using System.Collections.Generic;

namespace Valnevia.Data.Routing;

[Serializable]
public class DeviceTcpRoute : IpPoint
{
    public string Name { get; set; }
    public string SerialNumber { get; set; }
}

[Serializable]
public class DeviceTcpRoutes
{
    public List<DeviceTcpRoute> Routes { get; set; }
}
