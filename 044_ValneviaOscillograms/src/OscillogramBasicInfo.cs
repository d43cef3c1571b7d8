/*
 * Positional record summarising one oscillogram, carrying no content bytes.
 */
namespace Valnevia.Oscillograms;

public record OscillogramBasicInfo(
		System.Guid ObjectId,
		System.DateTime TimestampUtc,
		string Reason,
		int OriginalSize,
		OscillogramType Type);
