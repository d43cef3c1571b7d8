using System;

namespace Valnevia.Data.Measures;

/// <summary>
/// Measure channel: type, interval and value interpretation (version 4 of the measure requests).
/// </summary>
public readonly record struct MeasureChannelDescription(MeasureType Type, IntervalType IntervalType, ValueInterpretation ValueInterpretation);

/// <summary>
/// A measure channel of one object, the object named by its global id.
/// </summary>
public readonly record struct MeasureChannelIdentity(Guid ObjectId, MeasureChannelDescription ChannelDescription);

/// <summary>
/// Selection of measure channels: each given field must match, a null field matches any value.
/// </summary>
public readonly record struct MeasureChannelDescriptionMask(MeasureType? Type = null, IntervalType? IntervalType = null, ValueInterpretation? ValueInterpretation = null);
