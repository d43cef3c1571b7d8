/*
 * Kind of Bluetooth device address, public or random, decoded from byte 6 of a scanner report.
 */
using System;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

public enum AddressType
{
    Public,
    Random
}
