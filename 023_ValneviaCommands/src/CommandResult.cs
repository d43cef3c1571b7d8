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
		Enqueueing
	}
}
