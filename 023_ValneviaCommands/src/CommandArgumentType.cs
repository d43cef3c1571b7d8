/*
 * Kinds of command arguments, each pinned to an explicit integer code rather than to its position,
 * so reordering members leaves the codes unchanged.
 */
namespace Valnevia.Commands
{
	public enum CommandArgumentType
	{
		CommandId = 774,
		CommandLine = 1350,
		Mode = 591,
		Data = 0xB8,
		ParamAddress = 0x10,
		Begin = 356,
		End = 300,
		Phase = 1495,
		AverInternal = 1410,
		ObjectNumber = 775,
		OscillogramType = 1953,
		OscillogramNumber = 1951,
		Value = 232,
		FileName = 246,
		PollChannel = 690,
		TimeBias = 945,
		TimeZone = 855,
		CommandTimeout = 665,
		InitiatorId = 1822,
		Timestamp = 1748
	}
}
