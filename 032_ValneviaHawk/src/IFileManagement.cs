using System.IO;
using System.Threading.Tasks;

namespace Valnevia.Hawk;

/// <summary>
/// Управление произвольными файлами КП.<br/>
/// Предназначается для обновления ПО, звуков, текста и шрифталв дисплея, списков индикации и проч.
/// </summary>
public interface IFileManagement
{
    /// <summary>
    /// Reads the file list; the outcome is reported only through progress or exceptions.
    /// </summary>
    Task ReadFilesListAsync(DeviceId deviceId, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Writes the file content into outStream, which the caller owns.
    /// </summary>
    Task ReadFileAsync(DeviceId deviceId, string filePath, Stream outStream, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Uploads stream content to filePath on the device.
    /// </summary>
    Task WriteFileAsync(DeviceId deviceId, string filePath, Stream stream, IProgress progress, CancellationToken cancellation);

    /// <summary>
    /// Deletes filePath on the device.
    /// </summary>
    Task DeleteFileAsync(DeviceId deviceId, string filePath, IProgress progress, CancellationToken cancellation);
}
