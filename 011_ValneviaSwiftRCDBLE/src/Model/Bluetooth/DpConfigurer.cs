/*
 * Routes reads and writes of a device's Dp01Config to either a WinRT or an MB03 implementation,
 * chosen on each call by the current modem type. Both implementations are created up front, and
 * switching only changes the selector.
 */
using System;
using System.Threading.Tasks;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03;
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.WinRt;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth
{
    public class DpConfigurer : IDpConfigurer
    {
        internal DpConfigurer(ModemType modemType, Mb03Wrapper mb03Wrapper)
        {
            _modemType = modemType;
            _winRt = new DpConfigurerWinRt();
            _mb03 = new DpConfigurerMb03(mb03Wrapper);
        }

        public void ChangeModemType(ModemType modemType)
        {
            _modemType = modemType;
        }

        public Task<Dp01Config> Read(DeviceIdenity myDevice, IProgress<MyProgress> progress, CancellationToken cancellationToken)
        {
            if (_modemType == ModemType.WinRt)
                return _winRt.Read(myDevice, progress, cancellationToken);
            if (_modemType == ModemType.Mb03)
                return _mb03.Read(myDevice, progress, cancellationToken);
            // Any modem type other than WinRt or Mb03 throws synchronously here, at the call
            // itself, rather than returning a faulted task.
            throw new NotImplementedException();
        }

        public Task Write(DeviceIdenity myDevice, Dp01Config config, IProgress<MyProgress> progress, CancellationToken cancel)
        {
            if (_modemType == ModemType.WinRt)
                return _winRt.Write(myDevice, config, progress, cancel);
            if (_modemType == ModemType.Mb03)
                return _mb03.Write(myDevice, config, progress, cancel);
            throw new NotImplementedException();
        }

        private ModemType _modemType;
        private readonly DpConfigurerWinRt _winRt;
        private readonly DpConfigurerMb03 _mb03;
    }
}
