/*
 * Decides whether the adapter is responsive by timing the gap since the last received frame. A
 * timer checks every 3 s. After the first check that finds a gap over 3 s, it asks for a Nop ping.
 * If the next check still sees no frame, it pings again and reports offline. Any received frame
 * resets the clock and reports online if the port is open. Example: frame at 1 s, checks at 3 s
 * (gap 2, online), 6 s (gap 5, ping) and 9 s (gap 8, offline).
 */
using Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03.Protocol;
using NLog;

namespace Valnevia.Swift.RCD.BLE.Model.Bluetooth.Mb03.Mb03;

/// <summary>
/// Класс определяет, что МБ-03 зависло и его надо перезапустить
/// Ориентируемся что мы либо получаем пакеты от Мб-03, либо должны получить в виде ответа
/// </summary>
class Mb03ResponseDetector
{
    private static readonly TimeSpan _timeoutHappened = TimeSpan.FromSeconds(3);
    private static readonly TimeSpan _timerInterval = TimeSpan.FromSeconds(3);

    private DateTime _lastRespondUtc;
    private bool _requestSended;
    /// <summary>
    /// Starts false, so the first check after construction that finds a gap of 3 s or less raises a
    /// change to online.
    /// </summary>
    private bool _isMb03Online;
    private readonly Timer _timer;
    private readonly Func<bool> _isComPortOpen;
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();

    public Mb03ResponseDetector(Func<bool> isComPortOpen)
    {
        // The clock starts at construction, so the first check does not see a timeout.
        _lastRespondUtc = DateTime.UtcNow;
        _timer = new Timer(CheckMb03Online, null, _timerInterval, _timerInterval);
        _isComPortOpen = isComPortOpen;
    }

    public event EventHandler<bool>? IsOnlineChanged;

    public bool IsMb03Online
    {
        get => _isMb03Online;
        private set
        {
            if (_isMb03Online != value)
            {
                _isMb03Online = value;

                if (!_isMb03Online)
                {
                    _logger.Trace($"МБ-03. Обнаружен таймаут ({DateTime.UtcNow - _lastRespondUtc})");
                }
                else
                {
                    _logger.Trace($"МБ-03. снова онлайн");
                }
                IsOnlineChanged?.Invoke(this, value);
            }
        }
    }

    public void ForceSet(bool isOnline)
    {
        IsMb03Online = isOnline;
    }

    public DateTime LastRespondUts => _lastRespondUtc.ToLocalTime();

    public event EventHandler<SiLabFrame>? NeedSendFrame;

    public void Accept(SiLabFrame frame)
    {
        _lastRespondUtc = DateTime.UtcNow;
        // Tying online to the port state keeps frames from reporting online after the port has
        // closed.
        IsMb03Online = _isComPortOpen();
    }

    private void CheckMb03Online(object? state)
    {
        var delta = DateTime.UtcNow - _lastRespondUtc;
        var timeoutHappened = delta > _timeoutHappened;
        if (timeoutHappened && !_requestSended)
        {
            _logger.Trace($"МБ-03. Давно ({_timeoutHappened}) не получали пакетов от МБ-03. Отправим ping");
            NeedSendFrame?.Invoke(this, Frames.Nop);
            _requestSended = true;
        }
        else if (timeoutHappened && _requestSended)
        {
            NeedSendFrame?.Invoke(this, Frames.Nop);
            IsMb03Online = false;
        }
        else
        {
            // A recent frame clears the pending-ping flag, so a later silence gets one fresh ping
            // before going offline.
            _requestSended = false;
            IsMb03Online = true;
        }
    }
}
