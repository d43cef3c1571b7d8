namespace RCD.Model
{
    /// <summary>
    /// Configuration values of the DP-01 display, by their number in the protocol frame.
    /// </summary>
    public enum ConfigParameter : byte
    {
        YearOfManufacture = 1,
        DisplayAddress = 2,
        MeterAddress_01 = 3,
        UpdatePeriod = 4,
        SleepTimeout = 5
    }

    /// <summary>
    /// Where a value is read from: working memory, or the non-volatile copy that survives a
    /// restart.
    /// </summary>
    public enum MemoryPlace : byte
    {
        Ram = 0,
        Fram = 1
    }

    /// <summary>
    /// How the display is reached: over the RS-485 wire, or over the radio through a USB-RF
    /// adapter.
    /// </summary>
    public enum ConnectionMode
    {
        Rs485 = 0,
        UsbRF = 1
    }

    /// <summary>
    /// Meter model the display is paired with; stored in two bits of the network address.
    /// </summary>
    public enum CounterType
    {
        Unknown = 0,
        ctS04 = 1,
        ctS05 = 2,
        ctS07 = 3
    }

    /// <summary>
    /// The values are the rates themselves, so they cast to and from SerialPort.BaudRate.
    /// </summary>
    public enum BaudRates
    {
        Baud1200 = 1200,
        Baud2400 = 2400,
        Baud4800 = 4800,
        Baud9600 = 9600,
        Baud19200 = 19200,
        Baud38400 = 38400,
        Baud57600 = 57600,
        Baud115200 = 115200
    }
}
