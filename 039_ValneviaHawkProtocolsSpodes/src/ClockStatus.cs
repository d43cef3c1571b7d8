/*
 * Bit flags for clock status; Ok is zero and Skip sets every bit of the low byte.
 */
using System;

namespace Valnevia.Hawk.Protocols.Spodes {
	[Flags]
	public enum ClockStatus {
		Ok = 0,
		InvalidValue = 1,
		DoubtfulValue = 2,
		DifferentClockBase = 4,
		InvalidClockStatus = 8,
		DaylightSavingActive = 0x80,
		Skip = 0xff
	}
}
