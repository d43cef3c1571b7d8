// Replacement for ZeroC Ice (not served): communicator, object adapters, servant dispatch and the
// TCP connections that carry requests and replies between processes (own framing, see ConnectionI).
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;

namespace Ice
{
    public sealed class Identity : IEquatable<Identity>
    {
        public string name = "";
        public string category = "";

        public Identity() { }

        public Identity(string name, string category)
        {
            this.name = name ?? "";
            this.category = category ?? "";
        }

        public bool Equals(Identity other) => other != null && name == other.name && category == other.category;

        public override bool Equals(object obj) => Equals(obj as Identity);

        public override int GetHashCode() => HashCode.Combine(name, category);

        public override string ToString() => category.Length == 0 ? name : category + "/" + name;
    }

    public class InitializationData
    {
        public Properties properties;
    }

    public class Properties
    {
        private readonly ConcurrentDictionary<string, string> _values = new ConcurrentDictionary<string, string>();

        public void setProperty(string key, string value) => _values[key] = value;

        public string getProperty(string key) => _values.TryGetValue(key, out var v) ? v : "";

        public int getPropertyAsIntWithDefault(string key, int value) =>
            int.TryParse(getProperty(key), out var v) ? v : value;
    }

    public static class Util
    {
        /// <summary>
        /// args is neither read nor changed, and only the properties of initData are kept; Ice
        /// reads --Ice.* options from args and removes them.
        /// </summary>
        public static Communicator initialize(ref string[] args, InitializationData initData = null) =>
            new Communicator(initData?.properties ?? new Properties());

        public static Properties createProperties() => new Properties();

        /// <summary>"name" or "category/name".</summary>
        public static Identity stringToIdentity(string s)
        {
            var slash = s.IndexOf('/');
            // Splits at the first '/' with no escape handling, so "a/b/c" gives category "a" and
            // name "b/c"; Ice's parser also decodes backslash escapes and can reject malformed
            // text.
            return slash < 0 ? new Identity(s, "") : new Identity(s.Substring(slash + 1), s.Substring(0, slash));
        }
    }

    public delegate void CloseCallback(Connection con);

    public interface Connection
    {
        /// <summary>The callback runs once the connection is closed (at once if it already is).</summary>
        void setCloseCallback(CloseCallback callback);
    }

    public class Communicator : IDisposable
    {
        private readonly Properties _properties;
        private readonly Dictionary<string, IceInternal.ConnectionI> _connections = new Dictionary<string, IceInternal.ConnectionI>();
        private readonly List<ObjectAdapter> _adapters = new List<ObjectAdapter>();
        private readonly ManualResetEventSlim _shutdown = new ManualResetEventSlim();
        private bool _destroyed;

        internal Communicator(Properties properties)
        {
            _properties = properties;
        }

        public Properties getProperties() => _properties;

        /// <summary>Largest message in bytes: Ice.MessageSizeMax is given in kilobytes (1024 by default).</summary>
        internal int MessageSizeMax => _properties.getPropertyAsIntWithDefault("Ice.MessageSizeMax", 1024) * 1024;

        /// <summary>"identity:tcp -h host -p port"; the first endpoint is used.</summary>
        public ObjectPrx stringToProxy(string s)
        {
            checkDestroyed();
            var parts = s.Split(':');
            if (parts.Length < 2 || parts[0].Trim().Length == 0)
                throw new ProxyParseException($"proxy '{s}' needs an identity and an endpoint");
            var endpoint = IceInternal.Endpoint.parse(parts[1], false);
            var proxy = new ObjectPrxHelperBase();
            // Everything before the first ':' becomes the identity, so proxy options such as -f
            // facet or -t are not recognised and end up in the identity name; Ice parses them.
            proxy.iceSetup(new IceInternal.Reference(this, Util.stringToIdentity(parts[0].Trim()), "", endpoint.host, endpoint.port));
            return proxy;
        }

        public ObjectAdapter createObjectAdapterWithEndpoints(string name, string endpoints)
        {
            checkDestroyed();
            var adapter = new ObjectAdapter(this, name, IceInternal.Endpoint.parse(endpoints.Split(':')[0], true));
            lock (_adapters)
                _adapters.Add(adapter);
            return adapter;
        }

        /// <summary>Deactivates the adapters; waitForShutdown returns.</summary>
        public void shutdown()
        {
            ObjectAdapter[] adapters;
            lock (_adapters)
                adapters = _adapters.ToArray();
            foreach (var adapter in adapters)
                adapter.deactivate();
            _shutdown.Set();
        }

        public void waitForShutdown() => _shutdown.Wait();

        public void destroy()
        {
            IceInternal.ConnectionI[] connections;
            lock (_connections)
            {
                if (_destroyed)
                    return;
                _destroyed = true;
                connections = _connections.Values.ToArray();
                _connections.Clear();
            }

            shutdown();
            foreach (var con in connections)
                con.close(new CommunicatorDestroyedException());
        }

        public void Dispose() => destroy();

        private void checkDestroyed()
        {
            if (_destroyed)
                throw new CommunicatorDestroyedException();
        }

        /// <summary>An open outgoing connection to host:port, made on first use and after a loss.</summary>
        internal IceInternal.ConnectionI connect(string host, int port)
        {
            var key = host + ":" + port;
            lock (_connections)
            {
                checkDestroyed();
                if (_connections.TryGetValue(key, out var existing) && !existing.IsClosed)
                    return existing;

                var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    socket.Connect(IceInternal.Endpoint.resolve(host), port);
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    socket.Dispose();
                    if (ex.SocketErrorCode == SocketError.ConnectionRefused)
                        throw new ConnectionRefusedException($"connection refused by {key}", ex);
                    throw new ConnectFailedException($"connect to {key} failed", ex);
                }

                var con = new IceInternal.ConnectionI(this, socket, null);
                con.Closed += () =>
                {
                    lock (_connections)
                        if (_connections.TryGetValue(key, out var c) && c == con)
                            _connections.Remove(key);
                };
                _connections[key] = con;
                con.start();
                return con;
            }
        }
    }

    public class ObjectAdapter
    {
        private readonly Communicator _communicator;
        private readonly Socket _listener;
        private readonly string _host;
        private readonly ConcurrentDictionary<Identity, Object> _servants = new ConcurrentDictionary<Identity, Object>();
        private readonly ConcurrentDictionary<IceInternal.ConnectionI, bool> _connections = new ConcurrentDictionary<IceInternal.ConnectionI, bool>();
        private bool _active;
        private volatile bool _deactivated;

        /// <summary>The endpoint is bound at once, so a port in use fails here; requests are accepted after activate.</summary>
        internal ObjectAdapter(Communicator communicator, string name, IceInternal.Endpoint endpoint)
        {
            _communicator = communicator;
            Name = name;
            _host = endpoint.host;
            _listener = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                _listener.Bind(new IPEndPoint(IceInternal.Endpoint.resolve(endpoint.host), endpoint.port));
                _listener.Listen(16);
            }
            catch (System.Net.Sockets.SocketException ex)
            {
                _listener.Dispose();
                throw new SocketException($"cannot listen on {endpoint.host}:{endpoint.port}", ex);
            }
        }

        public string Name { get; }

        public Communicator getCommunicator() => _communicator;

        public ObjectPrx add(Object servant, Identity id)
        {
            // A second servant for the same identity raises a plain LocalException; Ice raises
            // AlreadyRegisteredException here.
            if (!_servants.TryAdd(id, servant))
                throw new LocalException($"servant for '{id}' is already registered");
            return createProxy(id);
        }

        public ObjectPrx createProxy(Identity id)
        {
            var proxy = new ObjectPrxHelperBase();
            proxy.iceSetup(new IceInternal.Reference(_communicator, id, "", _host, ((IPEndPoint)_listener.LocalEndPoint).Port));
            return proxy;
        }

        internal Object find(Identity id) => _servants.TryGetValue(id, out var servant) ? servant : null;

        public void activate()
        {
            lock (_servants)
            {
                if (_active || _deactivated)
                    return;
                _active = true;
            }

            new Thread(acceptLoop) { IsBackground = true, Name = "Ice adapter " + Name }.Start();
        }

        private void acceptLoop()
        {
            while (!_deactivated)
            {
                Socket socket;
                try
                {
                    socket = _listener.Accept();
                }
                catch (System.Exception)
                {
                    return;
                }

                var con = new IceInternal.ConnectionI(_communicator, socket, this);
                _connections[con] = true;
                con.Closed += () => _connections.TryRemove(con, out _);
                con.start();
            }
        }

        public void deactivate()
        {
            _deactivated = true;
            _listener.Dispose();
            // Connections are cut at once with ConnectionLostException, so the replies of
            // dispatches still running are dropped; Ice closes them gracefully once the dispatches
            // in progress have finished.
            foreach (var con in _connections.Keys)
                con.close(new ConnectionLostException("adapter deactivated"));
        }

        public void destroy() => deactivate();
    }

    public class Current
    {
        public ObjectAdapter adapter;
        public Connection con;
        public Identity id;
        public string facet;
        public string operation;
        public OperationMode mode;
        public Dictionary<string, string> ctx;
        public int requestId;
    }

    /// <summary>A servant.</summary>
    public interface Object
    {
        bool ice_isA(string s, Current current = null);

        void ice_ping(Current current = null);

        string[] ice_ids(Current current = null);

        string ice_id(Current current = null);

        Task<OutputStream> iceDispatch(IceInternal.Incoming inS, Current current);
    }

    public abstract class ObjectImpl : Object
    {
        public static string ice_staticId() => "::Ice::Object";

        public virtual bool ice_isA(string s, Current current = null) => s == ice_staticId();

        public virtual void ice_ping(Current current = null) { }

        public virtual string[] ice_ids(Current current = null) => new[] { ice_staticId() };

        public virtual string ice_id(Current current = null) => ice_staticId();

        public virtual Task<OutputStream> iceDispatch(IceInternal.Incoming inS, Current current) => current.operation switch
        {
            "ice_id" => iceD_ice_id(this, inS, current),
            "ice_ids" => iceD_ice_ids(this, inS, current),
            "ice_isA" => iceD_ice_isA(this, inS, current),
            "ice_ping" => iceD_ice_ping(this, inS, current),
            _ => throw new OperationNotExistException(current.id, current.facet, current.operation)
        };

        /// <summary>
        /// Accepts a Normal request for an Idempotent or Nonmutating operation and rejects a
        /// Nonmutating one for an Idempotent operation; Ice rejects any mode that differs from the
        /// declared one, except Nonmutating for Idempotent, which it accepts.
        /// </summary>
        protected static void iceCheckMode(OperationMode expected, OperationMode received)
        {
            // A request may claim a stricter mode than declared, never a looser one.
            if (expected == OperationMode.Normal && received != OperationMode.Normal ||
                expected == OperationMode.Idempotent && received == OperationMode.Nonmutating)
                throw new MarshalException($"operation mode mismatch: expected {expected}, received {received}");
        }

        public static Task<OutputStream> iceD_ice_isA(Object obj, IceInternal.Incoming inS, Current current)
        {
            var id = inS.startReadParams().readString();
            inS.endReadParams();
            var ostr = inS.startWriteParams();
            ostr.writeBool(obj.ice_isA(id, current));
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static Task<OutputStream> iceD_ice_ping(Object obj, IceInternal.Incoming inS, Current current)
        {
            inS.readEmptyParams();
            obj.ice_ping(current);
            return inS.setResult(inS.writeEmptyParams());
        }

        public static Task<OutputStream> iceD_ice_ids(Object obj, IceInternal.Incoming inS, Current current)
        {
            inS.readEmptyParams();
            var ids = obj.ice_ids(current);
            var ostr = inS.startWriteParams();
            ostr.writeSize(ids.Length);
            foreach (var id in ids)
                ostr.writeString(id);
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }

        public static Task<OutputStream> iceD_ice_id(Object obj, IceInternal.Incoming inS, Current current)
        {
            inS.readEmptyParams();
            var ostr = inS.startWriteParams();
            ostr.writeString(obj.ice_id(current));
            inS.endWriteParams(ostr);
            return inS.setResult(ostr);
        }
    }
}

namespace IceInternal
{
    using Ice;

    /// <summary>One incoming request: its parameters and the reply written by the dispatcher.</summary>
    public sealed class Incoming
    {
        private readonly Current _current;
        private readonly byte[] _params;
        private InputStream _in;

        internal Incoming(Current current, byte[] parameters)
        {
            _current = current;
            _params = parameters;
        }

        private Communicator communicator => _current.adapter.getCommunicator();

        public InputStream startReadParams() => _in = new InputStream(communicator, _params);

        public void endReadParams()
        {
            if (_in != null && _in.Remaining != 0)
                throw new MarshalException($"{_in.Remaining} bytes left after the parameters of {_current.operation}");
        }

        public void readEmptyParams()
        {
            if (_params.Length != 0)
                throw new MarshalException($"{_current.operation} takes no parameters");
        }

        public OutputStream writeEmptyParams() => new OutputStream(communicator);

        public OutputStream startWriteParams() => new OutputStream(communicator);

        public void endWriteParams(OutputStream ostr) { }

        public Task<OutputStream> setResult(OutputStream ostr) => Task.FromResult(ostr);
    }

    /// <summary>A tcp endpoint: "tcp -h host -p port" ("default" is tcp; -t and -z are accepted and ignored).</summary>
    internal sealed class Endpoint
    {
        /// <summary>
        /// With no -h the host stays localhost, so an adapter listens on loopback only and its
        /// proxies name localhost; in Ice an endpoint without -h listens on all interfaces unless
        /// Ice.Default.Host is set.
        /// </summary>
        public string host = "localhost";
        public int port;

        public static Endpoint parse(string s, bool portOptional)
        {
            var tokens = s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length == 0 || tokens[0] != "tcp" && tokens[0] != "default")
                throw new EndpointParseException($"unsupported endpoint '{s}'");
            var endpoint = new Endpoint();
            var portSet = false;
            for (var i = 1; i < tokens.Length; i++)
            {
                switch (tokens[i])
                {
                    case "-h" when i + 1 < tokens.Length:
                        endpoint.host = tokens[++i].Trim('"');
                        break;
                    case "-p" when i + 1 < tokens.Length && int.TryParse(tokens[i + 1], out endpoint.port):
                        portSet = true;
                        i++;
                        break;
                    case "-t" when i + 1 < tokens.Length:
                        i++;
                        break;
                    case "-z":
                        break;
                    default:
                        throw new EndpointParseException($"bad option '{tokens[i]}' in endpoint '{s}'");
                }
            }

            if (!portSet && !portOptional)
                throw new EndpointParseException($"endpoint '{s}' needs a port");
            return endpoint;
        }

        /// <summary>
        /// Names resolve to their first IPv4 address and localhost to the IPv4 loopback, so IPv6 is
        /// never used; Ice also uses IPv6 addresses by default. A name with no IPv4 address makes
        /// First throw InvalidOperationException.
        /// </summary>
        public static IPAddress resolve(string host)
        {
            if (host == "localhost")
                return IPAddress.Loopback;
            return IPAddress.TryParse(host, out var address)
                ? address
                : Dns.GetHostAddresses(host).First(a => a.AddressFamily == AddressFamily.InterNetwork);
        }
    }

    /// <summary>What a proxy points at.</summary>
    internal sealed class Reference
    {
        public Reference(Communicator communicator, Identity identity, string facet, string host, int port)
        {
            Communicator = communicator;
            Identity = identity;
            Facet = facet ?? "";
            Host = host;
            Port = port;
        }

        public Communicator Communicator { get; }
        public Identity Identity { get; }
        public string Facet { get; }
        public string Host { get; }
        public int Port { get; }

        public Reference changeFacet(string facet) => new Reference(Communicator, Identity, facet, Host, Port);

        public ConnectionI getConnection() => Communicator.connect(Host, Port);

        public void write(OutputStream ostr)
        {
            ostr.writeString(Identity.name);
            ostr.writeString(Identity.category);
            ostr.writeString(Facet);
            ostr.writeString(Host);
            ostr.writeInt(Port);
        }

        public static Reference read(InputStream istr) =>
            new Reference(istr.Communicator, new Identity(istr.readString(), istr.readString()), istr.readString(), istr.readString(), istr.readInt());
    }

    /// <summary>
    /// One TCP connection. Each message is an int length and a body. A request body is: 0, request
    /// id, identity name and category, facet, operation, mode, context, parameters. A reply body is:
    /// 1, request id, status (ReplyStatus), payload. Requests are dispatched on the thread pool, so a
    /// servant can call back over other connections while its caller waits.
    /// </summary>
    internal sealed class ConnectionI : Connection
    {
        private enum ReplyStatus : byte { Ok, ObjectNotExist, FacetNotExist, OperationNotExist, UserException, UnknownLocalException, UnknownException }

        private readonly Communicator _communicator;
        private readonly Socket _socket;
        private readonly NetworkStream _stream;
        private readonly ObjectAdapter _adapter;
        private readonly object _writeLock = new object();
        private readonly ConcurrentDictionary<int, Action<byte[], System.Exception>> _pending = new ConcurrentDictionary<int, Action<byte[], System.Exception>>();
        private CloseCallback _closeCallback;
        private int _nextRequestId;
        private int _closed;

        public ConnectionI(Communicator communicator, Socket socket, ObjectAdapter adapter)
        {
            _communicator = communicator;
            _socket = socket;
            _socket.NoDelay = true;
            _stream = new NetworkStream(socket, true);
            _adapter = adapter;
        }

        public event Action Closed;

        public bool IsClosed => _closed != 0;

        public void start() => new Thread(readLoop) { IsBackground = true, Name = "Ice connection" }.Start();

        public void setCloseCallback(CloseCallback callback)
        {
            lock (_pending)
            {
                if (!IsClosed)
                {
                    _closeCallback = callback;
                    return;
                }
            }

            callback?.Invoke(this);
        }

        /// <summary>Sends a request; onReply gets the reply payload, or the exception that ended the call.</summary>
        public void sendRequest(Identity id, string facet, string operation, OperationMode mode,
            Dictionary<string, string> context, byte[] parameters, Action<byte[], System.Exception> onReply)
        {
            var requestId = Interlocked.Increment(ref _nextRequestId);
            var ostr = new OutputStream(_communicator);
            ostr.writeByte(0);
            ostr.writeInt(requestId);
            ostr.writeString(id.name);
            ostr.writeString(id.category);
            ostr.writeString(facet);
            ostr.writeString(operation);
            ostr.writeByte((byte)mode);
            ostr.writeSize(context?.Count ?? 0);
            foreach (var pair in context ?? new Dictionary<string, string>())
            {
                ostr.writeString(pair.Key);
                ostr.writeString(pair.Value);
            }
            ostr.writeByteSeq(parameters);

            _pending[requestId] = (payload, ex) =>
            {
                if (ex != null)
                {
                    onReply(null, ex);
                    return;
                }

                var istr = new InputStream(_communicator, payload);
                var status = (ReplyStatus)istr.readByte();
                onReply(status == ReplyStatus.Ok ? istr.readByteSeq() : null, status switch
                {
                    ReplyStatus.Ok => null,
                    ReplyStatus.ObjectNotExist => new ObjectNotExistException(id, facet, operation),
                    ReplyStatus.FacetNotExist => new FacetNotExistException(id, facet, operation),
                    ReplyStatus.OperationNotExist => new OperationNotExistException(id, facet, operation),
                    ReplyStatus.UserException => new UnknownUserException(istr.readString()),
                    ReplyStatus.UnknownLocalException => new UnknownLocalException(istr.readString()),
                    _ => new UnknownException(istr.readString())
                });
            };

            try
            {
                send(ostr.finished());
            }
            catch (System.Exception)
            {
                _pending.TryRemove(requestId, out _);
                throw;
            }

            // A close that raced with the send has already failed the pending calls, or fails this one now.
            if (IsClosed && _pending.TryRemove(requestId, out var lost))
                lost(null, new ConnectionLostException());
        }

        private void send(byte[] body)
        {
            if (body.Length > _communicator.MessageSizeMax)
                throw new MemoryLimitException($"message of {body.Length} bytes exceeds Ice.MessageSizeMax");
            var frame = new byte[body.Length + 4];
            System.Buffers.Binary.BinaryPrimitives.WriteInt32LittleEndian(frame, body.Length);
            body.CopyTo(frame, 4);
            lock (_writeLock)
            {
                if (IsClosed)
                    throw new ConnectionLostException();
                try
                {
                    _stream.Write(frame, 0, frame.Length);
                }
                catch (IOException ex)
                {
                    close(new ConnectionLostException("send failed", ex));
                    throw new ConnectionLostException("send failed", ex);
                }
            }
        }

        private void readLoop()
        {
            System.Exception reason = null;
            try
            {
                var header = new byte[4];
                while (true)
                {
                    if (!readFully(header))
                        break;
                    var size = System.Buffers.Binary.BinaryPrimitives.ReadInt32LittleEndian(header);
                    if (size < 0 || size > _communicator.MessageSizeMax)
                        throw new MemoryLimitException($"incoming message of {size} bytes exceeds Ice.MessageSizeMax");
                    var body = new byte[size];
                    if (!readFully(body))
                        break;
                    handle(body);
                }
            }
            catch (System.Exception ex)
            {
                reason = ex;
            }

            close(reason as LocalException ?? new ConnectionLostException("connection closed", reason));
        }

        private bool readFully(byte[] buffer)
        {
            var read = 0;
            while (read < buffer.Length)
            {
                var n = _stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                    return false;
                read += n;
            }

            return true;
        }

        private void handle(byte[] body)
        {
            var istr = new InputStream(_communicator, body);
            var kind = istr.readByte();
            var requestId = istr.readInt();
            if (kind == 1)
            {
                if (_pending.TryRemove(requestId, out var onReply))
                    onReply(istr.readBlob(istr.Remaining), null);
                return;
            }

            var current = new Current
            {
                adapter = _adapter,
                con = this,
                requestId = requestId,
                id = new Identity(istr.readString(), istr.readString()),
                facet = istr.readString(),
                operation = istr.readString(),
                mode = (OperationMode)istr.readByte(),
                ctx = new Dictionary<string, string>()
            };
            var count = istr.readSize();
            for (var i = 0; i < count; i++)
                current.ctx[istr.readString()] = istr.readString();
            var parameters = istr.readByteSeq();
            Task.Run(() => dispatch(current, parameters));
        }

        private async Task dispatch(Current current, byte[] parameters)
        {
            var reply = new OutputStream(_communicator);
            reply.writeByte(1);
            reply.writeInt(current.requestId);
            try
            {
                var servant = _adapter?.find(current.id);
                if (servant == null)
                    throw new ObjectNotExistException(current.id, current.facet, current.operation);
                // Servants are kept per identity only, so any non-empty facet gives
                // FacetNotExistException; Ice can hold servants under several facets of one
                // identity.
                if (current.facet.Length != 0)
                    throw new FacetNotExistException(current.id, current.facet, current.operation);
                var result = await servant.iceDispatch(new Incoming(current, parameters), current);
                reply.writeByte((byte)ReplyStatus.Ok);
                reply.writeByteSeq(result.finished());
            }
            catch (System.Exception ex)
            {
                var status = ex switch
                {
                    ObjectNotExistException => ReplyStatus.ObjectNotExist,
                    FacetNotExistException => ReplyStatus.FacetNotExist,
                    OperationNotExistException => ReplyStatus.OperationNotExist,
                    UserException => ReplyStatus.UserException,
                    LocalException => ReplyStatus.UnknownLocalException,
                    _ => ReplyStatus.UnknownException
                };
                reply.writeByte((byte)status);
                // A user exception goes back only as its type name and message, and sendRequest
                // turns it into UnknownUserException; in Ice the exception itself is marshalled,
                // so the caller gets the typed exception.
                if (status >= ReplyStatus.UserException)
                    reply.writeString(ex.GetType().FullName + ": " + ex.Message);
            }

            try
            {
                send(reply.finished());
            }
            catch (LocalException)
            {
                // The caller is gone; there is nobody to reply to.
            }
        }

        public void close(LocalException reason)
        {
            if (Interlocked.Exchange(ref _closed, 1) != 0)
                return;

            try
            {
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch (System.Exception)
            {
                // Already reset by the peer.
            }
            _stream.Dispose();

            foreach (var requestId in _pending.Keys)
                if (_pending.TryRemove(requestId, out var onReply))
                    onReply(null, reason);

            Closed?.Invoke();
            CloseCallback callback;
            lock (_pending)
                callback = _closeCallback;
            if (callback != null)
                Task.Run(() => callback(this));
        }
    }
}
