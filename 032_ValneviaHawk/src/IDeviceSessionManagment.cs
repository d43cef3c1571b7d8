namespace Valnevia.Hawk;

using System.Threading.Tasks;


/// <summary>
/// Управление сессиями подключений к устройству
/// </summary>
public interface IDeviceSessionManagment {
    /// <summary>
    /// Opens a session with the device; OpenSessionResult carries the outcome.
    /// </summary>
    Task<OpenSessionResult> OpenSessionAsync(CancellationToken cancellation);


    /// <summary>
    /// Closes the current session and returns the channel-level outcome.
    /// </summary>
    Task<CommunicationResult> CloseSessionAsync(CancellationToken cancellation);


    /// <summary>
    /// True when a session must be opened before further operations.
    /// </summary>
    bool NeedOpenSession { get; }
}
