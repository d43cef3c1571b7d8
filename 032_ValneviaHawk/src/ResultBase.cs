namespace Valnevia.Hawk;

/// <summary>
/// <para>
/// A record that defines the base component of request operation results.
/// </para>
/// <para>
/// Base structure for all types of results is fixed and contains the communication result.
/// Individual TMS vendors can extend this structure with additional vendor-specific properties to fit their needs better.
/// </para>
/// </summary>
/// <param name="CommResult">Communication result</param>
public record ResultBase(CommunicationResult CommResult);
