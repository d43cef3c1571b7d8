/*
 * Reasons attached to a command state, each with an explicit code; Fail is byte.MaxValue, which is
 * 255.
 */
namespace Valnevia.Commands
{
	public enum CommandStateReason
	{
		None = 0,
		NoAnswerFromController = 2,
		WrongAnswer = 3,
		CommandNacked = 119,
		AccessDenied = 121,
		AnotherCommandInQueue = 204,
		TargetIsNotActive = 207,
		Fail = byte.MaxValue,
		WrongAnswerCrc = 256,
		NoOperationalVoltage = 257,
		AlreadyTurnedOn = 258,
		AlreadyTurnedOff = 259,
		RepeatDetected = 260,
		HardwareFault = 261,
		TUOutputUsedByTOObject = 262,
		TUObjectNotConfigured = 263,
		TUObjectInFailState = 264,
		ObjectStateNotChanged = 265,
		TSInputsAndTUOutputDisabled = 266,
		NoAnswerFromDevice = 267,
		NotReady = 269,
		DeviceChanged = 271,
		LocalControl = 272,
		ControlLocked = 273,
		AuthorizationError = 274,
		/// <summary>
		/// Members after MaxDurationPolicy take the next values in order, from
		/// MaxIterationCountPolicy at 1001 through ServiceCrashed at 1004.
		/// </summary>
		MaxDurationPolicy = 1000,
		MaxIterationCountPolicy,
		User,
		ServiceNotStarted,
		ServiceCrashed
	}
}
