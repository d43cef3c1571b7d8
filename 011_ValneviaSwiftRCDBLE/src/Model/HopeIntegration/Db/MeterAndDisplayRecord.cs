/*
 * Mutable data class pairing a meter serial and a DP serial with a timestamp, PIN code and pushed
 * flag.
 */
using System;

namespace Valnevia.Swift.RCD.BLE.Model.HopeIntegration.Db;

public class MeterAndDisplayRecord
{
    public string MeterSerialNumber { get; set; } = string.Empty;

    public string DpSerialNumber { get; set; } = string.Empty;

    public DateTime Timestamp { get; set; }

    public uint PinCode { get; set; }

    public bool IsPushedToHopeSystem { get; set; }
}
