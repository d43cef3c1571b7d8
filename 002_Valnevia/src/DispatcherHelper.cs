/*
 * Exposes a single process-wide dispatcher that wraps one IDispatcherHelper implementation and
 * forwards each call to it unchanged. Instance stays null until TryInitialize succeeds, so callers
 * must initialize before using it.
 */
using System;
using System.Threading.Tasks;

namespace Valnevia
{
    public class DispatcherHelper : IDispatcherHelper
    {
        private readonly IDispatcherHelper _implementation;

        public static DispatcherHelper? Instance { get; private set; }
        private static readonly object _locker = new();

        private DispatcherHelper(IDispatcherHelper implementation)
        {
            // A null implementation throws here, so TryInitialize(null) leaves Instance null.
            _implementation = implementation ?? throw new ArgumentNullException(nameof(implementation));
        }

        /// <summary>
        /// Only the first successful call sets Instance and returns true. Later calls return false
        /// and keep the first implementation, even when given a different one. The lock stops two
        /// concurrent first calls from both creating an instance.
        /// </summary>
        public static bool TryInitialize(IDispatcherHelper implementation)
        {
            lock (_locker)
            {
                if (Instance != null)
                {
                    return false;
                }

                Instance = new DispatcherHelper(implementation);
                return true;
            }
        }

        public bool IsInitialized => Instance != null;

        public Task RunAsync(Action action)
        {
            return _implementation.RunAsync(action);
        }

        public Task RunAsyncIfNeed(Action action)
        {
            return _implementation.RunAsyncIfNeed(action);
        }

        public void Invoke(Action action)
        {
            _implementation.Invoke(action);
        }

        public Task RunAsyncIfNeed(Func<Task> action)
        {
            return _implementation.RunAsyncIfNeed(action);
        }
    }
}
