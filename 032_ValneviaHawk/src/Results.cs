/*
 * Immutable result records for device operations, each passing its CommunicationResult to
 * ResultBase and adding the data that operation returns. Both measure read records default
 * ReadResult to Success when the caller omits it.
 */
using System;
using Valnevia.Data.Measures;

namespace Valnevia.Hawk;

/// <summary>
/// Record equality compares the SupportedCommands array by reference, so two results with equal
/// command lists still differ unless they share one array instance.
/// </summary>
public sealed record class InitResult(
    CommunicationResult CommResult,
    DeviceType DeviceType,
    CommandType[] SupportedCommands,
    string SoftwareVersion,
    string Modification)
    : ResultBase(CommResult);

/// <summary>
/// Unlike MeasureReadResult, carries a TimeBegin and TimeEnd pair alongside ReadTimestamp.
/// </summary>
public sealed record class AggregatedMeasureReadResult(
    CommunicationResult CommResult,
    MeasureType Type,
    double Value,
    DateTimeOffset TimeBegin,
    DateTimeOffset TimeEnd,
    DateTimeOffset ReadTimestamp,
    ReadParamResultCode ReadResult = ReadParamResultCode.Success)
    : ResultBase(CommResult);

public sealed record class MeasureReadResult(
    CommunicationResult CommResult,
    MeasureType Measure,
    double Value,
    DateTimeOffset ReadTimestamp,
    ReadParamResultCode ReadResult = ReadParamResultCode.Success)
    : ResultBase(CommResult);

public sealed record class OpenSessionResult(
    CommunicationResult CommResult,
    TimeSpan AutoCloseTimeout,
    DateTimeOffset Timestamp)
    : ResultBase(CommResult);

public sealed record class OscillogramDeleteResult(
    CommunicationResult CommResult,
    DateTimeOffset Timestamp)
    : ResultBase(CommResult);

public sealed record class OscillogramInfoReadResult(
    CommunicationResult CommResult,
    OscillogramInfo Oscillogram,
    DateTimeOffset Timestamp)
    : ResultBase(CommResult);
