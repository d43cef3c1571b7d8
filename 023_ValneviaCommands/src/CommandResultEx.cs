namespace Valnevia.Commands
{
	/// <summary>
	/// Matches CommandResult from Successed on; only the -1 entry differs.
	/// </summary>
	public enum CommandResultEx
	{
		NewIteration = -1,
		Successed,
		Failed,
		Canceled,
		Unsupported,
		Queued,
		Processing,
		Enqueueing,

		// Stored states are CommandResult values cast to this enum, so the values follow
		// CommandResult: Run is the Retry state recorded at the start of every try.
		Error = 7,
		Run = 8,
		Timeout = 9,
		NoData = 10,
		Unconfirmed = 11,
		ExecutingUnconfirmed = 12,
		Ignore = 13,

		// Names of the commands storage filters.
		Created = Queued,
		Running = Processing,
		Success = Successed,
		Fault = Failed,
		Cancelled = Canceled,
		PolicyFailed = Timeout,
		Assigned = 14,
		Acknowledged = 15,
		Transferred = 16
	}
}
