/*
 * Describes one oscillogram by its id, type, reason, optional size and timestamp.
 */
namespace Valnevia.Hawk;

public sealed record OscillogramInfo(
   OscillogramId Id,
   OscillogramType Type,
   string Reason,
   int? Size,
   DateTimeOffset Timestamp);
