// Replacement for the storage client of the Sunrise server's client library (DASClient, not in the
// tree): the calls of the server's address space storage (Valnevia.Space.Storage.ISpaceStorage),
// made on the server over TCP.
using System.Reflection;
using DASClient.SunriseSet;
using Valnevia.Space.Storage;

namespace DASClient
{
    /// <summary>
    /// The client of the server's address space storage.
    /// </summary>
    public class AddressSpaceStorage2Client : ServiceClient
    {
        /// <summary>The name the server serves the storage under.</summary>
        public const string ServiceName = "storage";

        private static readonly MethodInfo RootObjectsMethod = typeof(IReadOnlySpaceStorage).GetMethod(nameof(IReadOnlySpaceStorage.RootObjects));

        public AddressSpaceStorage2Client() : base(ServiceName)
        {
        }

        /// <summary>The root objects of the server's space; the first call also opens the connection.</summary>
        public IEnumerable<ObjectInfo> RootObjects() => (IEnumerable<ObjectInfo>)Invoke(RootObjectsMethod, Array.Empty<object>());

        /// <summary>
        /// Runs a storage method on the server. The server answers the result and the arguments as
        /// the storage left them: the ids it gave (OutId...) are copied into the caller's arguments.
        /// </summary>
        public object Invoke(MethodInfo method, object[] args)
        {
            var parameters = method.GetParameters();
            var wire = args.Select((a, i) => ServiceLink.ToWire(a, parameters[i].ParameterType)).ToArray();
            var answer = (object[])Call(ServiceLink.Key(method), wire, ServiceLink.KnownTypes(method));
            var after = (object[])answer[1];
            for (var i = 0; i < wire.Length; i++)
                if (wire[i] is Array sent && !(wire[i] is byte[]))
                    for (var j = 0; j < sent.Length; j++)
                        ServiceLink.CopyFields(((Array)after[i]).GetValue(j), sent.GetValue(j));
            return answer[0];
        }
    }
}
