namespace Valnevia.Hawk;

/// <summary>
///     Result containing data about the specified device
/// </summary>
public sealed record DeviceInfoResult : ResultBase, IEquatable<DeviceInfoResult>
{
    private readonly DeviceType _deviceType;
    /// <summary>
    /// The array is stored as passed, with no copy. Record equality compares it by reference, so
    /// two results listing the same commands in separate arrays are unequal. A with copy shares the
    /// same array.
    /// </summary>
    private readonly CommandType[] _supportedCommands;
    private readonly string _softwareVersion;
    private readonly string _modification;

    /// <summary>
    ///     Full Constructor
    /// </summary>
    /// <param name="CommResult">Envelope for communication status</param>
    /// <param name="DeviceType"><see cref="DeviceType" /> of the instrument that responded</param>
    /// <param name="SupportedCommands">Capabilities the instrument that responded</param>
    /// <param name="SoftwareVersion">Current version of the software for which the instrument has been configured</param>
    /// <param name="Modification">Modification of the instrument</param>
    public DeviceInfoResult(
        CommunicationResult CommResult,
        DeviceType DeviceType,
        CommandType[] SupportedCommands,
        string SoftwareVersion,
        string Modification
    ) : base(CommResult)
    {
        _deviceType = DeviceType;
        _supportedCommands = SupportedCommands;
        _softwareVersion = SoftwareVersion;
        _modification = Modification;
    }

    /// <summary>
    ///     Instrument Type of the instrument that responded
    /// </summary>
    public DeviceType DeviceType
    {
        get => _deviceType;
        init => _deviceType = value;
    }

    /// <summary>
    ///     Commands which are supported by the instrument
    /// </summary>
    public CommandType[] SupportedCommands
    {
        // The getter returns the stored array itself, so writes made through it alter this result
        // and every copy taken from it.
        get => _supportedCommands;
        init => _supportedCommands = value;
    }

    /// <summary>
    ///     Current version of the software for which the instrument has been configured.
    /// </summary>
    public string SoftwareVersion
    {
        get => _softwareVersion;
        init => _softwareVersion = value;
    }

    /// <summary>
    ///     Modification of the instrument
    /// </summary> 
    public string Modification
    {
        get => _modification;
        init => _modification = value;
    }

    /// <summary>
    ///     Deconstructs the result into its components
    /// </summary>
    public void Deconstruct(out CommunicationResult CommResult, out DeviceType DeviceType,
        out CommandType[] SupportedCommands, out string SoftwareVersion, out string Modification)
    {
        // The order matches the constructor parameters, so positional deconstruction follows the
        // same order as construction.
        CommResult = this.CommResult;
        DeviceType = this.DeviceType;
        SupportedCommands = this.SupportedCommands;
        SoftwareVersion = this.SoftwareVersion;
        Modification = this.Modification;
    }
}
