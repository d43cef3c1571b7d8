/*
 * Asynchronous store of CIM commands and their links, keyed by owner object: handles name an owner
 * and a command type, adding returns the resulting CimCommand entries with their ids and names,
 * link handles tie a handle to a source id, and links can be queried either by handle or by
 * source. Removals return an integer.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Commands
{
    public interface ICimCommandsManager
    {
        Task<IReadOnlyList<CimCommand>> AddCommandsAsync(CimCommandHandle[] args, CancellationToken cancellation = default);
        Task<int> RemoveCommandsAsync(CimCommandHandle[] args, CancellationToken cancellation = default);
        Task<IReadOnlyList<CimCommand>> GetCommandsAsync(Guid[] objectIds, CancellationToken cancellation = default);
        Task<IReadOnlyList<CimCommandHandle>> GetSupportedCommandsAsync(Guid[] objectIds, CancellationToken cancellation = default);
        Task<IReadOnlyList<CimCommandLink>> LinkCommandsAsync(CimCommandLinkHandle[] args, CancellationToken cancellation = default);
        Task<IReadOnlyList<CimCommandLink>> GetCommandsLinksAsync(CimCommandHandle[] args, CancellationToken cancellation = default);
        Task<IReadOnlyList<CimCommandLink>> GetCommandsLinksBySourceAsync(Guid[] sourcesIds, CancellationToken cancellation = default);
        Task<int> RemoveCommandsLinksAsync(CimCommandHandle[] args, CancellationToken cancellation = default);
    }
}
