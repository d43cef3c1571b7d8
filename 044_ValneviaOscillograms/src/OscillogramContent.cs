/*
 * Adds the format and raw bytes to the basic info; record equality compares the byte array by
 * reference.
 */
namespace Valnevia.Oscillograms;

public record OscillogramContent(
	System.Guid ObjectId,
	System.DateTime TimestampUtc,
	string Reason,
	int OriginalSize,
	OscillogramType Type,
	OscillogramFormat Format,
	byte[] Content) : OscillogramBasicInfo(ObjectId, TimestampUtc, Reason, OriginalSize, Type);
