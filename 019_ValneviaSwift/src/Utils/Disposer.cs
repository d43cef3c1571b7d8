/*
 * Wraps a callback so that disposing the object, for example at the end of a using block, invokes
 * it.
 */
namespace Valnevia.Swift.Utils
{
    public class Disposer(Action _action) :IDisposable
    {
        public void Dispose()
        {
            _action();
        }
    }
}
