/*
 * Streams objects out as ObjectData and imports such a stream back, returning an int; options
 * shape each direction.
 */
namespace Valnevia.Space;

public interface ISpaceTransporter
{
    IAsyncEnumerable<ObjectData> ExportAsync(SpaceExportOptions options, CancellationToken cancellation = default);

    Task<int> ImportAsync(SpaceImportOptions options, IAsyncEnumerable<ObjectData> objects, 
        CancellationToken cancellation = default);
}
