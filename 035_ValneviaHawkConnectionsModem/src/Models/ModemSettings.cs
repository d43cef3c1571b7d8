namespace Valnevia.Hawk.Connections.Modem.Models;

/// <summary>
/// Настройки для класса <see cref="ModemConnection"/>
/// </summary>
public sealed record ModemSettings(string? InitString,
                                   string? InitString2,
                                   TimeSpan ConnectTimeout,
                                   int ConnectTryCount = 2) {
}
