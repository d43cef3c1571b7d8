/*
 * Runs delegates on the UI thread of a WPF application through the Dispatcher captured when the
 * helper is constructed. The Task-returning methods first confirm a dispatcher is held, then queue
 * the delegate on it, or, for the RunAsyncIfNeed variants, run it inline when the caller is
 * already on that dispatcher's thread. Construct the helper on the UI thread, since it binds to
 * whichever thread creates it.
 */
using Valnevia;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace DipatcherHelper.Wpf {
    /// <summary>
    /// MainThread(UI thread) で実行するためのヘルパーメソッドを提供します。
    /// </summary>
    public class DispatcherHelperWpf : IDispatcherHelper
    {
        private readonly System.Windows.Threading.Dispatcher _uIDispatcher;

        public DispatcherHelperWpf()
        {
            // CurrentDispatcher creates a dispatcher for the calling thread if it has none, so a
            // helper built on a worker thread would marshal work to that worker instead of the UI
            // thread.
            _uIDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// 指定したデリゲートをMainThread(UI thread) で非同期に実行します。
        /// </summary>
        /// <param name="action">メソッドを現すデリゲート。 実行するメソッドがない場合は、null を指定します。</param>
        public Task RunAsync(Action action)
        {
            CheckDispatcher();
            // The delegate is always queued, even when the caller is already on the UI thread; the
            // Task completes once it has run.
            return _uIDispatcher.BeginInvoke(action).Task;
        }

        /// <summary>
        /// 呼び出し元スレッドがMainThread(UI thread)なら即実行、他のスレッドからの呼び出しならMainThread(UI thread)実行を予約する
        /// </summary>
        /// <param name="action">メソッドを現すデリゲート。 実行するメソッドがない場合は、null を指定します。</param>
        public Task RunAsyncIfNeed(Action action)
        {
            CheckDispatcher();
            if (_uIDispatcher.Thread == System.Threading.Thread.CurrentThread)
            {
                // Running inline means an exception from action reaches the caller directly
                // instead of faulting the returned Task.
                action();
                return Task.CompletedTask;
            }
            else
            {
                return _uIDispatcher.BeginInvoke(action).Task;
            }
        }

        /// <summary>
        /// 呼び出し元スレッドがMainThread(UI thread)なら即実行、他のスレッドからの呼び出しならMainThread(UI thread)実行を予約し、呼び出し元スレッドをawaitする
        /// </summary>
        /// <param name="action">メソッドを現すデリゲート。 実行するメソッドがない場合は、null を指定します。</param>
        public Task RunAsyncIfNeed(Func<Task> action)
        {
            CheckDispatcher();
            // InvokeAsync on a Func<Task> yields a Task<Task>; Unwrap makes the result complete
            // when the inner asynchronous work finishes, not merely when it starts.
            return (_uIDispatcher.Thread == System.Threading.Thread.CurrentThread)
                ? action()
                : _uIDispatcher.InvokeAsync(action).Task.Unwrap();
        }

        /// <summary>
        /// 指定したデリゲートをMainThread(UI thread) で実行します。
        /// </summary>
        /// <param name="action">メソッドを現すデリゲート。 実行するメソッドがない場合は、null を指定します。</param>
        public void Invoke(Action action)
            => _uIDispatcher.Invoke(action);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void CheckDispatcher()
        {
            if(_uIDispatcher == null)
            {
                throw new InvalidOperationException(
                    new StringBuilder("The DispatcherHelper is not initialized.")
                        .AppendLine()
                        .Append("Call DispatcherHelper.Initialize() in the static App constructor.")
                        .ToString());
            }
        }

    }
}
