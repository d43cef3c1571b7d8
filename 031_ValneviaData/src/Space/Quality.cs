#pragma warning disable 1591

using System;

namespace Valnevia.Data.Space;

/// <summary>
/// Describes quality of the tag value. Every not Bad state is good value.
/// Opc.Dx.QualityMask - Specifies the mask to use for extracting the quality indicator.
/// </summary>
/// 
/// <remarks>
/// /// See <a target="_blank" rel="noopener noreferrer" href="https://matrikonopc.com/medialibrary/files/mx-opcltecppguide.pdf">OPC Specification Release 2.0</a>
/// </remarks>
[Serializable]
public enum Quality : short
{
    /// <summary>
    /// The value is considered to be of reliable quality.
    /// </summary>
    Good = 0xC0,

    /// <summary>
    /// The value is considered to be of low quality for unknown reasons.
    /// </summary>
    Bad = 0x00,

    /// <summary>
    /// The value is considered to be of poor quality for reasons that are not listed below.
    /// </summary>
    Uncertain = 0x40,

    /// <summary>
    /// Specifies the mask to use for extracting the quality indicator.
    /// </summary>
    Mask = 0xC0,

    /// <summary>
    /// The condition indicates that either a server configuration problem or an error in the driver that has caused the server to discard potentially
    /// valid information, thereby causing the cache to be unrepresentative of the data at the underlying physical device.
    /// </summary>
    ConfigError = 0x04,

    /// <summary>
    /// The condition indicates that either the server or driver has no valid communication with the underlying data source for reasons that are understood.
    /// </summary>
    NotConnected = 0x08,

    /// <summary>
    /// The condition indicates that a (perhaps higher level) device failure exists, but the server or driver has not discovered the cause.
    /// </summary>
    DeviceFailure = 0x0C,

    /// <summary>
    /// The condition indicates that a (perhaps higher level) sensor failure exists, but the server or driver has not discovered the cause.
    /// </summary>
    SensorFailure = 0x10,

    /// <summary>
    /// The value has been clamped due to a sensor failure of too Low (floor) a value.
    /// </summary>
    SensorFailureLow = 0x11,

    /// <summary>
    /// The value has been clamped due to a sensor failure of too High (accuracy limit) a value.
    /// </summary>
    SensorFailureHigh = 0x12,

    /// <summary>
    /// The condition indicates that the value is a last known value that was recorded with Good quality. Where applicable, this substatus may be used with Quality Bad.
    /// </summary>
    LastKnown = 0x14,

    /// <summary>
    /// The condition indicates that comm failure exists, but the server or driver has not discovered the cause.
    /// </summary>
    CommFailure = 0x18,

    /// <summary>
    /// The condition indicates that the tag is known to be unsubscribed, so no value could be obtained for reasons that are understood, e.g. it has been
    /// dynamically added to the AE server's configuration, but has not been activated.
    /// </summary>
    OutOfService = 0x1C,

    /// <summary>
    /// Value is the result of averaging of modal values of counter.
    /// </summary>
    AggregatePropertyModa = 0x41,

    /// <summary>
    /// The condition indicates that the server has currently not defined a value for this item, e.g. the value is of value NA_INT16.
    /// </summary>
    NotPresent = 0x42,

    /// <summary>
    /// The value is considered to be of imprecise quality for unknown reasons.
    /// </summary>
    LastUsable = 0x44,

    /// <summary>
    /// The condition indicates that a (perhaps higher level) sensor failure exists, but the server or driver has not discovered the cause.
    /// </summary>
    SensorNotAccurate = 0x50,

    /// <summary>
    /// The value has been clamped due to a sensor failure of too Low (floor) a value.
    /// </summary>
    SensorNotAccurateLow = 0x51,

    /// <summary>
    /// The value has been clamped due to a sensor failure of too High (accuracy limit) a value.
    /// </summary>
    SensorNotAccurateHigh = 0x52,

    /// <summary>
    /// The value has been clamped to the EGU High Limit value.
    /// </summary>
    EGUExeeded = 0x54,

    /// <summary>
    /// The EGU value has been clamped due too Low (floor) a value.
    /// </summary>
    EGUExeededLow = 0x55,

    /// <summary>
    /// The EGU value has been clamped due too High (accuracy limit) a value.
    /// </summary>
    EGUExeededHigh = 0x56,

    /// <summary>
    /// The results are derived using less than standard number of good quality raw values.
    /// </summary>
    SubNormal = 0x58,

    /// <summary>
    /// The condition indicates that the server or device has been overridden locally (perhaps via physical contact) forcing the value to a fixed value.
    /// </summary>
    LocalOverride = 0xd8,

    /// <summary>
    /// The value has been calculated.
    /// </summary>
    Calculated = 0xc1,

    //The value is an unconverted current data specified by the DA 3.0 standard implementation.
    CurrentData = 0xdc,

    // The value is an unconverted queue data specified by the DA 3.0 standard implementation.
    QueueData = 0xe0,

    //The value is an unconverted queue data of previous 1 second specified by the DA 3.0 standard implementation.
    QueueDataPrior1 = 0xe4,

    //The value is an unconverted queue data of previous 2 second specified by the DA 3.0 standard implementation.
    QueueDataPrior2 = 0xe8,

    //The value is an unconverted queue data of previous 3 second specified by the DA 3.0 standard implementation.
    QueueDataPrior3 = 0xCE,

    //The value is an unconverted queue data of previous 1 second specified by the DA 3.0 standard implementation.
    QueueDataStartPrior1 = 0xf0,

    //The value is an unconverted queue data of previous 2 second specified by the DA 3.0 standard implementation.
    QueueDataStartPrior2 = 0xf4,

    //The value is an unconverted queue data of previous 3 second specified by the DA 3.0 standard implementation.
    QueueDataStartPrior3 = 0xf8,

    /// <summary>
    /// The top two bits (Mask, 0xC0) give the main quality. For example, 0x54 &amp; 0xC0 = 0x40 is
    /// Uncertain, 0xD8 &amp; 0xC0 = 0xC0 is Good, and 0x18 &amp; 0xC0 = 0x00 is Bad. Good and Mask
    /// share the value 0xC0, so ToString and Enum.Parse cannot tell them apart, and a masked result
    /// always reads as one name. Bad is 0, so default(Quality) and any unset field mean Bad.
    /// Several members combine the top bits with lower substatus bits: SensorFailureLow (0x11) and
    /// SensorFailureHigh (0x12) extend SensorFailure (0x10) in the low two bits. Masking NA1
    /// (0x0800) leaves 0, because its bits lie outside the low byte. The underlying type is short,
    /// so values above 0xFF, such as NA1, still fit. Exact comparisons like q == Quality.Good only
    /// match the bare 0xC0 value and miss Good members with substatus bits, such as Calculated
    /// (0xC1). Use the mask whenever only the main quality matters.
    /// </summary>
    ErrorCode = 0xfc,

    /// <summary>
    /// Not applicable
    /// </summary>
    NA1 = 0x0800
    ,WordMaskQ = 1
    ,Invalid = 2
    // Swift configurator flags: Entered | Workable | Good is a user-entered value (LocalOverride).
    ,Entered = 0x10, Workable = 0x08
    // Space services name of the good quality.
    ,GOOD = Good
    ,AdministrativeSubstituted = 0x1000
    // OPC limit bits: the value is not limited.
    ,LimitOk = 0x00
}
