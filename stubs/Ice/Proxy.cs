// Replacement for ZeroC Ice (not served): proxies and the outgoing invocation machinery that
// MireRio's generated proxy helpers call (task-based and begin_/end_ styles).
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;

namespace Ice
{
    /// <summary>An optional request context.</summary>
    public struct OptionalContext
    {
        private readonly Dictionary<string, string> _ctx;

        public OptionalContext(Dictionary<string, string> ctx)
        {
            _ctx = ctx;
        }

        public static implicit operator Dictionary<string, string>(OptionalContext value) => value._ctx;

        public static implicit operator OptionalContext(Dictionary<string, string> value) => new OptionalContext(value);
    }

    public interface ObjectPrx
    {
        bool ice_isA(string id, OptionalContext context = default);

        ObjectPrx ice_facet(string facet);

        ObjectPrx ice_twoway();

        ObjectPrx ice_secure(bool secure);
    }

    public delegate void AsyncCallback(AsyncResult r);

    public interface AsyncResult
    {
        object AsyncState { get; }

        bool IsCompleted { get; }

        string getOperation();

        void waitForCompleted();
    }

    /// <summary>A begin_ call's result; T names the typed callback of the operation.</summary>
    public interface AsyncResult<T> : AsyncResult
    {
    }

    [Serializable]
    public class ObjectPrxHelperBase : ObjectPrx
    {
        [NonSerialized]
        private IceInternal.Reference _reference;

        public ObjectPrxHelperBase()
        {
        }

        /// <summary>
        /// Kept for the generated constructors; a proxy cannot be rebuilt from serialized data
        /// without a communicator, so it comes back unset.
        /// </summary>
        public ObjectPrxHelperBase(SerializationInfo info, StreamingContext context)
        {
        }

        internal IceInternal.Reference iceReference() => _reference;

        internal void iceSetup(IceInternal.Reference reference) => _reference = reference;

        public void iceCopyFrom(ObjectPrx from) => _reference = ((ObjectPrxHelperBase)from)._reference;

        public bool ice_isA(string id, OptionalContext context = default)
        {
            var completed = new IceInternal.OperationTaskCompletionCallback<bool>(null, CancellationToken.None);
            getOutgoingAsync<bool>(completed).invoke("ice_isA", OperationMode.Nonmutating, FormatType.DefaultFormat, context, true,
                ostr => ostr.writeString(id), null, istr => istr.readBool());
            try
            {
                return completed.Task.Result;
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
        }

        public ObjectPrx ice_facet(string facet)
        {
            var proxy = new ObjectPrxHelperBase();
            proxy.iceSetup(_reference.changeFacet(facet));
            return proxy;
        }

        /// <summary>Every proxy of this replacement is two-way.</summary>
        public ObjectPrx ice_twoway() => this;

        public ObjectPrx ice_secure(bool secure) =>
            secure ? throw new FeatureNotSupportedException("secure endpoints") : this;

        public override string ToString() => _reference == null ? "" : $"{_reference.Identity}:tcp -h {_reference.Host} -p {_reference.Port}";

        /// <summary>Proxies of this replacement are always two-way, so two-way operations always pass.</summary>
        protected void iceCheckTwowayOnly(string name)
        {
        }

        protected void iceCheckAsyncTwowayOnly(string name)
        {
        }

        protected IceInternal.OutgoingAsyncT<T> getOutgoingAsync<T>(IceInternal.OutgoingAsyncCompletionCallback completed) =>
            new IceInternal.OutgoingAsyncT<T>(this, completed);
    }
}

namespace IceInternal
{
    using Ice;

    /// <summary>Told of an invocation's start, of the request being sent and of its end.</summary>
    public interface OutgoingAsyncCompletionCallback
    {
        void init(OutgoingAsyncBase og);

        void sent(bool synchronous);

        void completed(OutgoingAsyncBase og);
    }

    public abstract class OutgoingAsyncBase
    {
        protected OutgoingAsyncBase(ObjectPrxHelperBase proxy, OutgoingAsyncCompletionCallback completed)
        {
            Proxy = proxy;
            Completed = completed;
        }

        public ObjectPrxHelperBase Proxy { get; }

        protected OutgoingAsyncCompletionCallback Completed { get; }

        /// <summary>What ended the call, or null when it succeeded.</summary>
        public System.Exception Exception { get; protected set; }
    }

    public class OutgoingAsyncT<T> : OutgoingAsyncBase
    {
        private T _result;

        public OutgoingAsyncT(ObjectPrxHelperBase proxy, OutgoingAsyncCompletionCallback completed) : base(proxy, completed)
        {
        }

        /// <summary>
        /// Marshals the parameters with write, sends the request and, when the reply comes,
        /// unmarshals the result with read (null for void operations). User exceptions arrive as
        /// UnknownUserException, so userException is not needed. sent, when given, is called once the
        /// request has gone out.
        /// </summary>
        public void invoke(string operation, OperationMode mode, FormatType format, Dictionary<string, string> context,
            bool synchronous, Action<OutputStream> write = null, Action<UserException> userException = null,
            Func<InputStream, T> read = null, Action<bool> sent = null)
        {
            Completed.init(this);
            try
            {
                var reference = Proxy.iceReference() ?? throw new LocalException("proxy is not set up");
                var ostr = new OutputStream(reference.Communicator);
                write?.Invoke(ostr);
                reference.getConnection().sendRequest(reference.Identity, reference.Facet, operation, mode, context, ostr.finished(),
                    (payload, ex) =>
                    {
                        if (ex == null)
                        {
                            try
                            {
                                var istr = new InputStream(reference.Communicator, payload);
                                _result = read != null ? read(istr) : default;
                                if (istr.Remaining != 0)
                                    throw new MarshalException($"{istr.Remaining} bytes left after the result of {operation}");
                            }
                            catch (System.Exception readEx)
                            {
                                ex = readEx;
                            }
                        }

                        finish(ex);
                    });
                Completed.sent(synchronous);
                sent?.Invoke(synchronous);
            }
            catch (System.Exception ex)
            {
                finish(ex);
            }
        }

        private void finish(System.Exception ex)
        {
            Exception = ex;
            Completed.completed(this);
        }

        /// <summary>The result, or the exception that ended the call when ok is false.</summary>
        public T getResult(bool ok)
        {
            if (!ok || Exception != null)
                ExceptionDispatchInfo.Capture(Exception).Throw();
            return _result;
        }
    }

    /// <summary>Completes a task with the invocation's result; a cancelled token cancels the task.</summary>
    public class OperationTaskCompletionCallback<T> : OutgoingAsyncCompletionCallback
    {
        private readonly TaskCompletionSource<T> _tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly IProgress<bool> _progress;
        private readonly CancellationToken _cancel;
        private CancellationTokenRegistration _registration;

        public OperationTaskCompletionCallback(IProgress<bool> progress, CancellationToken cancel)
        {
            _progress = progress;
            _cancel = cancel;
        }

        public Task<T> Task => _tcs.Task;

        public void init(OutgoingAsyncBase og)
        {
            if (_cancel.CanBeCanceled)
                _registration = _cancel.Register(() => _tcs.TrySetCanceled(_cancel));
        }

        public void sent(bool synchronous) => _progress?.Report(synchronous);

        public void completed(OutgoingAsyncBase og)
        {
            _registration.Dispose();
            if (og.Exception != null)
                _tcs.TrySetException(og.Exception);
            else
                _tcs.TrySetResult(((OutgoingAsyncT<T>)og).getResult(true));
        }
    }

    public abstract class AsyncResultI : AsyncResult, OutgoingAsyncCompletionCallback
    {
        private readonly ObjectPrx _proxy;
        private readonly string _operation;
        private readonly Ice.AsyncCallback _callback;
        private readonly ManualResetEventSlim _done = new ManualResetEventSlim();

        protected AsyncResultI(ObjectPrx proxy, string operation, object cookie, Ice.AsyncCallback callback)
        {
            _proxy = proxy;
            _operation = operation;
            AsyncState = cookie;
            _callback = callback;
        }

        public OutgoingAsyncBase OutgoingAsync { get; private set; }

        public object AsyncState { get; }

        public bool IsCompleted => _done.IsSet;

        public string getOperation() => _operation;

        public void waitForCompleted() => _done.Wait();

        /// <summary>Waits for the end of the call; true when it succeeded.</summary>
        public bool wait()
        {
            _done.Wait();
            return OutgoingAsync.Exception == null;
        }

        /// <summary>Checks that an end_ call gets the result of the matching begin_ call.</summary>
        public static AsyncResultI check(AsyncResult r, ObjectPrx prx, string operation)
        {
            if (r is not AsyncResultI result)
                throw new ArgumentException("the AsyncResult was not returned by a begin_ call", nameof(r));
            if (result._operation != operation)
                throw new ArgumentException($"the AsyncResult is for {result._operation}, not {operation}", nameof(r));
            if (!ReferenceEquals(result._proxy, prx))
                throw new ArgumentException("the AsyncResult was returned by another proxy", nameof(r));
            return result;
        }

        public void init(OutgoingAsyncBase og) => OutgoingAsync = og;

        public void sent(bool synchronous)
        {
        }

        public void completed(OutgoingAsyncBase og)
        {
            _done.Set();
            if (_callback != null)
                Task.Run(() => _callback(this));
        }
    }

    /// <summary>
    /// The begin_ result of an operation. The typed-callback adapter (response) is kept for a
    /// whenCompleted that no caller here uses; completion is reported through the AsyncCallback.
    /// </summary>
    public class OperationAsyncResultCompletionCallback<T, R> : AsyncResultI, AsyncResult<T>
    {
        public OperationAsyncResultCompletionCallback(Action<T, R> response, ObjectPrx proxy, string operation, object cookie,
            Ice.AsyncCallback callback) : base(proxy, operation, cookie, callback)
        {
        }
    }
}
