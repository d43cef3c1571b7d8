// Replacement for the manager client of the Sunrise server's client library (DASClient, not in the
// tree): what the configurator asks the server's address space manager for, over TCP.
using DASClient.SunriseSet;

namespace DASClient
{
    /// <summary>
    /// The client of the server's address space manager: it hands out the server's dictionary.
    /// </summary>
    public class AddressSpaceManagerClient : ServiceClient
    {
        /// <summary>The name the server serves the manager under.</summary>
        public const string ServiceName = "manager";

        /// <summary>The one method of the manager: the server's dictionary database.</summary>
        public const string DictionaryMethod = "Dictionary";

        public AddressSpaceManagerClient() : base(ServiceName)
        {
        }

        /// <summary>The server's dictionary, as the bytes of its SQLite database file.</summary>
        public byte[] GetDictionary() => (byte[])Call(DictionaryMethod, Array.Empty<object>(), new[] { typeof(byte[]) });
    }
}
