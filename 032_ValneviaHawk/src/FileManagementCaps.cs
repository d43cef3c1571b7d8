/*
 * Bit flags for file operations; each takes its own bit.
 */
namespace Valnevia.Hawk;

[Flags]
public enum FileManagementCaps
{
    None = 0,

    ReadList = 0x0000_0001,

    DownloadFile = 0x0000_0002,

    UploadFile = 0x0000_0004,

    DeleteFile = 0x0000_0008,
}
