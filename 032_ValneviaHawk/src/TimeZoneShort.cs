/*
 * Immutable record pairing base and daylight UTC offsets with optional transition rules.
 */
using System;

namespace Valnevia.Hawk;

public sealed record TimeZoneShort(TimeSpan BaseUtcOffset, TimeSpan DaylightOffset, TimeZoneInfo.TransitionTime? StandardDate, TimeZoneInfo.TransitionTime? DaylightDate);
