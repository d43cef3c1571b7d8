/*
 * Extends a disposable connection with a way to change serial port options and to start or stop a
 * break signal.
 */
using Microsoft.Extensions.Logging;
using System;

namespace Valnevia.Hawk.Connections.SerialPort
{
    public interface ISerialConnection : IConnection, IDisposable, IAsyncDisposable
    {
        void ChangeOptions(SerialPortOptions options);
        void StartBreak();
        void StopBreak();
    }
}
