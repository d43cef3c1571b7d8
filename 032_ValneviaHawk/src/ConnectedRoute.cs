/*
 * Pairs a connection with the protocol used over it, compared by value.
 */
namespace Valnevia.Hawk
{
    public sealed record ConnectedRoute(IConnection Connection, IProtocol Protocol);
}
