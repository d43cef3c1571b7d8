namespace Valnevia.Commands
{
	/// <summary>
	/// Unknown is -1, so Successed is 0 and the later states count up from it.
	/// </summary>
	public enum CommandResult
	{
		Unknown = -1,
		Successed,
		Failed,
		Canceled,
		Unsupported,
		Queued,
		Processing,
		Enqueueing,

		// Names the executor, the object commands and the sandbox manager use. Aliases keep the
		// values above (the sandbox result codes are cast to this enum), new states follow them.
		Unkown = Unknown,
		Success = Successed,
		NotSupport = Unsupported,
		Executing = Processing,
		Error = 7,
		Retry = 8,
		Timeout = 9,
		NoData = 10,
		Unconfirmed = 11,
		ExecutingUnconfirmed = 12,
		Ignore = 13,
		// Swift configurator names: a queued command waits, a successful one is ready.
		Waiting = Queued, Ready = Successed, Cancelled = Canceled
	}
}
