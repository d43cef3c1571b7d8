using System;

namespace Valnevia.Hawk.Connections.MB03.Enums.ZigBee;
/// <summary>
/// Bits may combine, and 0x00 means neither capability.
/// </summary>
[Flags]
public enum NodeCapability : byte  // битовая маска о возможностях устройства
{
    Coordinator = 0x01,
    Router = 0x02,
}
