using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Valnevia.Services.Space.Search.Finders
{
    /// <summary>
    /// Finder.
    /// </summary>
    /// <typeparam name="TResponse">Response type.</typeparam>
    public interface IFinder<TResponse>
    {
        /// <summary>
        /// Find response to the request.
        /// </summary>
        /// <param name="request">Request.</param>
        /// <param name="prevFound">A set of responses found in previous iteration.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Set of responses.</returns>
        Task<IReadOnlyList<TResponse>> FindAsync(string request, IReadOnlyList<TResponse> prevFound, CancellationToken cancellationToken);

        /// <summary>
        /// Tag of finder in a search string.
        /// </summary>
        string Tag { get; }

        /// <summary>
        /// Regular expression for finder argument in a search string.
        /// </summary>
        string ArgumentRegexp { get; }
    }
}
