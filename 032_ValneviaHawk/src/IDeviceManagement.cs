using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Управление встроенными модулями устройства (Аналогично IFileManagement)
/// </summary>
public interface IDeviceManagement
{
    /// <summary>
    /// Reads the list of built-in modules, whose ModuleId values RestartModuleAsync takes. No
    /// result is returned; outcome is reported through progress.
    /// </summary>
    Task ReadModulesListAsync(IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Перезапуск КП
    /// </summary>
    Task RestartDeviceAsync(IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Перезапуск модуля КП
    /// </summary>
    Task RestartModuleAsync(ModuleId moduleId, IProgress progress, CancellationToken cancellation);
}
