// Replacement for the transport of the Sunrise server's client library (DASClient, not in the tree):
// one request and one answer per call on a TCP connection, each a frame of a 4-byte length and a body.
// A request body holds the service, the method and the arguments; an answer body holds a success
// flag and either the result or the server's error message. Values travel as DataContract XML.
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;

namespace DASClient.SunriseSet
{
    /// <summary>
    /// The framing and the value encoding that the clients and the server stand-in share.
    /// </summary>
    public static class ServiceLink
    {
        /// <summary>
        /// Types a value may hold besides the primitives: those of property and command values, and
        /// the storage's data contracts (a sequence of a base contract may carry derived ones).
        /// </summary>
        private static readonly Type[] ValueTypes = new[] { typeof(DateTimeOffset), typeof(TimeSpan), typeof(DBNull), typeof(object[]) }
            .Concat(typeof(Valnevia.Space.Storage.ObjectInfo).Assembly.GetTypes().Where(t => t.IsDefined(typeof(DataContractAttribute), false) && !t.IsGenericTypeDefinition))
            .ToArray();

        public static void WriteFrame(Stream stream, Action<BinaryWriter> body)
        {
            using var buffer = new MemoryStream();
            using (var writer = new BinaryWriter(buffer, System.Text.Encoding.UTF8, true))
                body(writer);
            var length = BitConverter.GetBytes((int)buffer.Length);
            stream.Write(length, 0, 4);
            buffer.Position = 0;
            buffer.CopyTo(stream);
            stream.Flush();
        }

        /// <summary>The body of the next frame; null when the other side closed the connection.</summary>
        public static BinaryReader ReadFrame(Stream stream)
        {
            var length = new byte[4];
            if (!ReadExactly(stream, length))
                return null;
            var body = new byte[BitConverter.ToInt32(length, 0)];
            if (!ReadExactly(stream, body))
                throw new EndOfStreamException("The connection closed inside a frame.");
            return new BinaryReader(new MemoryStream(body), System.Text.Encoding.UTF8);
        }

        public static byte[] Encode(object value, IEnumerable<Type> knownTypes)
        {
            using var buffer = new MemoryStream();
            new DataContractSerializer(typeof(object), knownTypes.Concat(ValueTypes).Distinct()).WriteObject(buffer, value);
            return buffer.ToArray();
        }

        public static object Decode(byte[] data, IEnumerable<Type> knownTypes)
        {
            using var buffer = new MemoryStream(data);
            return new DataContractSerializer(typeof(object), knownTypes.Concat(ValueTypes).Distinct()).ReadObject(buffer);
        }

        /// <summary>The wire type of a declared type: sequences travel as arrays.</summary>
        public static Type WireType(Type type)
        {
            var item = SequenceItem(type);
            return item == null ? type : item.MakeArrayType();
        }

        /// <summary>The value as it travels: a sequence is read out into an array.</summary>
        public static object ToWire(object value, Type declared)
        {
            var item = SequenceItem(declared);
            if (item == null || value == null || value.GetType() == item.MakeArrayType())
                return value;
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
            foreach (var element in (System.Collections.IEnumerable)value)
                list.Add(element);
            var array = Array.CreateInstance(item, list.Count);
            list.CopyTo(array, 0);
            return array;
        }

        /// <summary>The types the arguments and the result of a method travel as.</summary>
        public static Type[] KnownTypes(MethodInfo method) =>
            method.GetParameters().Select(p => WireType(p.ParameterType)).Append(WireType(method.ReturnType))
                .Where(t => t != typeof(void)).Distinct().ToArray();

        /// <summary>Gives <paramref name="target"/> the field values of <paramref name="source"/> (objects of one class).</summary>
        public static void CopyFields(object source, object target)
        {
            if (source == null || target == null || target.GetType().IsValueType || target is string)
                return;
            for (var type = target.GetType(); type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(target, field.GetValue(source));
        }

        /// <summary>The key both sides name a method by (overloads differ in their parameters).</summary>
        public static string Key(MethodInfo method) => method.ToString();

        private static Type SequenceItem(Type type)
        {
            if (type == typeof(string) || type == typeof(byte[]) || !type.IsGenericType && !type.IsArray)
                return null;
            if (type.IsArray)
                return type.GetElementType();
            var definition = type.GetGenericTypeDefinition();
            return definition == typeof(IEnumerable<>) || definition == typeof(IReadOnlyList<>) || definition == typeof(IReadOnlyCollection<>)
                || definition == typeof(IList<>) || definition == typeof(List<>)
                ? type.GetGenericArguments()[0]
                : null;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer)
        {
            var read = 0;
            while (read < buffer.Length)
            {
                var n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    if (read == 0)
                        return false;
                    throw new EndOfStreamException("The connection closed inside a frame.");
                }
                read += n;
            }
            return true;
        }
    }

    /// <summary>
    /// A client of one service of the server: one connection, opened on the first call, one call at a time.
    /// </summary>
    public abstract class ServiceClient
    {
        /// <summary>How long a connection, a request or an answer may take (ms).</summary>
        private const int Timeout = 60000;

        private readonly object _guard = new object();
        private TcpClient _tcp;
        private string _host;
        private int _port;

        protected ServiceClient(string service)
        {
            Service = service;
        }

        public string Service { get; }

        /// <summary>
        /// Points the client at the server; an open connection to another address is closed.
        /// </summary>
        public void SetTcpServiceAddress(string host, int port)
        {
            lock (_guard)
            {
                Disconnect();
                _host = host;
                _port = port;
            }
        }

        public void Disconnect()
        {
            lock (_guard)
            {
                _tcp?.Dispose();
                _tcp = null;
            }
        }

        /// <summary>
        /// Calls the method on the server and returns its result; the server's error is thrown as a
        /// <see cref="SunriseException"/>, a broken connection or a timeout as the socket's error.
        /// </summary>
        protected object Call(string method, object[] args, Type[] knownTypes)
        {
            lock (_guard)
            {
                if (_host == null)
                    throw new InvalidOperationException($"{Service}: no server address set.");
                try
                {
                    if (_tcp == null)
                    {
                        _tcp = new TcpClient { SendTimeout = Timeout, ReceiveTimeout = Timeout };
                        _tcp.ConnectAsync(_host, _port).WaitAsync(TimeSpan.FromMilliseconds(Timeout)).GetAwaiter().GetResult();
                    }
                    var stream = _tcp.GetStream();
                    ServiceLink.WriteFrame(stream, w =>
                    {
                        w.Write(Service);
                        w.Write(method);
                        var body = ServiceLink.Encode(args, knownTypes);
                        w.Write(body.Length);
                        w.Write(body);
                    });
                    var answer = ServiceLink.ReadFrame(stream) ?? throw new IOException($"{Service}: the server closed the connection.");
                    if (!answer.ReadBoolean())
                        throw new SunriseException(answer.ReadString());
                    return ServiceLink.Decode(answer.ReadBytes(answer.ReadInt32()), knownTypes);
                }
                catch (Exception ex) when (!(ex is SunriseException))
                {
                    Disconnect();
                    throw;
                }
            }
        }
    }

    /// <summary>An error the server answered a call with.</summary>
    public class SunriseException : Exception
    {
        public SunriseException(string message) : base(message)
        {
        }
    }
}
