using System.IO.Ports;

namespace Valnevia.Hawk.Connections.SerialPort;

/// <summary>
/// Конфигурация последовательного порта
/// </summary>
public sealed record SerialPortOptions(int? BaudRate = null,
    Parity? Parity = null,
    int? DataBits = null,
    StopBits? StopBits = null,
    Handshake? Handshake = null,
    bool? Dtr = null,
    bool? Rts = null);
