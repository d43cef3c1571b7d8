/*
 * Holds one device's two network maps, ZigBee and PLC, as child objects. Each map is built from
 * its own attribute in the device property dictionary.
 */
using System;
using System.Collections.Generic;
using Grid;

namespace Valnevia.Swift.Model.Objects.Devices.NetMap
{
  public class NetMaps : BaseObject
  {
    internal NetMaps(Device device, IReadOnlyDictionary<string, IPropertyBase> properties)
      : base(device.DeviceObject)
    {
      if (device == null)
        throw new ArgumentNullException(nameof(device));
      // A null properties dictionary throws ArgumentNullException. Each map's key must also be
      // present, or the indexer throws KeyNotFoundException.
      if (properties == null)
        throw new ArgumentNullException(nameof(properties));

      // AddChild registers the map with this object and returns it, so the property and the child
      // are the same instance.
      ZigBee = AddChild(new ZigBee(device, properties["CID=7;LN=0.0.128.3.2.255;Att=2"]));
      Plc = AddChild(new Plc(device, properties["CID=7;LN=0.0.128.0.2.255;Att=2"]));
    }

    public ZigBee ZigBee { get; }

    public Plc Plc { get; }
    
  }
}
