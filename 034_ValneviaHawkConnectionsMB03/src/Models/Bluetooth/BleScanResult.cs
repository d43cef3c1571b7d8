/*
 * Pairs a scan's ConnectionResult with a device, which is null when not given.
 */
namespace Valnevia.Hawk.Connections.MB03.Models.Bluetooth;

public sealed record BleScanResult(ConnectionResult Result, BleLorlaVex? Device = null);
