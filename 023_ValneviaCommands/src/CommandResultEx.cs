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
		Enqueueing
	}
}
