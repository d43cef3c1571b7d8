/*
 * Carries the oscillogram that was read, its byte count and a timestamp, and hands CommResult to
 * the base record.
 */
using System.Collections.Immutable;
using Valnevia.Data.Measures;

namespace Valnevia.Hawk;

public sealed record OscillogramReadResult(
    CommunicationResult CommResult,
    OscillogramInfo Oscillogram,
    int ReadedBytes,
    DateTimeOffset Timestamp
) : ResultBase(CommResult);
