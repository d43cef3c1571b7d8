namespace Valnevia.Oscillograms;

/// <summary>
/// Interface for publishing oscillograms
/// </summary>
public interface IOscillogramsPublisher
{
	/// <summary>
	/// Publishing oscillograms list 
	/// </summary>
	/// <param name="oscillogramsList">List of oscillograms to present</param>
	/// <param name="cancellation">Cancellation token</param>
	/// <returns>Returns task of execution of the operation</returns>
	System.Threading.Tasks.Task PublishOscillogramsListAsync(System.Collections.Generic.IReadOnlyList<OscillogramBasicInfo> oscillogramsList, System.Threading.CancellationToken cancellation = default);

	/// <summary>
	/// Publishing oscillograms
	/// </summary>
	/// <param name="oscillograms">List of oscillograms</param>
	/// <param name="cancellation">Cancellation token</param>
	/// <returns>Returns task of execution of the operation</returns>
	System.Threading.Tasks.Task PublishOscillogramsAsync(System.Collections.Generic.IReadOnlyList<OscillogramContent> oscillograms, System.Threading.CancellationToken cancellation = default);
}
