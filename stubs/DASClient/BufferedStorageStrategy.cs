// Replacement for the storage strategy of the Sunrise server's client library (DASClient, not in
// the tree): the storage a remote space reads and writes through, each call made on the server.
using System.Reflection;
using Valnevia.Space.Storage;

namespace DASClient
{
    /// <summary>
    /// Joins the storage and the manager clients of one server for a remote space.
    /// </summary>
    public class BufferedStorageStrategy
    {
        public BufferedStorageStrategy(AddressSpaceStorage2Client storage, AddressSpaceManagerClient manager)
        {
            Manager = manager ?? throw new ArgumentNullException(nameof(manager));
            var proxy = DispatchProxy.Create<ISpaceStorage, RemoteStorage>();
            ((RemoteStorage)(object)proxy).Client = storage ?? throw new ArgumentNullException(nameof(storage));
            Storage = proxy;
        }

        public AddressSpaceManagerClient Manager { get; }

        /// <summary>The server's storage: every call goes to the server.</summary>
        public ISpaceStorage Storage { get; }

        /// <summary>Hands each storage call to the storage client.</summary>
        public class RemoteStorage : DispatchProxy
        {
            internal AddressSpaceStorage2Client Client;

            protected override object Invoke(MethodInfo targetMethod, object[] args) => Client.Invoke(targetMethod, args ?? Array.Empty<object>());
        }
    }
}
