// Replacement for the remote address space of the Sunrise server's client library (DASClient, not
// in the tree): 048's address space on the server's storage and the server's dictionary.
using System.Reflection;
using Microsoft.Extensions.Logging.Abstractions;
using Valnevia.Data.Space;
using Valnevia.Services.Space;
using Valnevia.Space.Dictionary;
using DbUtils = Valnevia.Services.Space.DbUtils;

namespace DASClient.Space
{
    /// <summary>
    /// The server's address space. The dictionary is read from the server on its first use, so
    /// building the space makes no call. Links made or removed are announced as the server
    /// announces them: after the change is made, in order, on a worker of their own.
    /// </summary>
    public class AddressSpace : Valnevia.Services.Space.AddressSpace, IAddressSpaceNotify<SpaceObject, Property, Link>, IDisposable
    {
        private readonly object _guard = new object();
        private string _dictionaryPath;
        private Task _notifications = Task.CompletedTask;

        /// <summary>The space of the server the strategy's clients point at (<paramref name="host"/>:<paramref name="port"/>).</summary>
        public AddressSpace(BufferedStorageStrategy strategy, string host, int port)
            : base(strategy.Storage, DispatchProxy.Create<ISpaceDictionary, LazyDictionary>(), NullLogger<Valnevia.Services.Space.AddressSpace>.Instance)
        {
            ((LazyDictionary)(object)Dictionary).Target = new Lazy<SpaceDictionary>(() => LoadDictionary(strategy.Manager));
        }

        public new void RaiseLinksCreated(object sender, LinksEventArgs<Link> eventArgs) => Notify(() => base.RaiseLinksCreated(sender, eventArgs));

        public new void RaiseLinksRemoved(object sender, LinksEventArgs<Link> eventArgs) => Notify(() => base.RaiseLinksRemoved(sender, eventArgs));

        private void Notify(Action raise)
        {
            lock (_guard)
                _notifications = _notifications.ContinueWith(_ => raise(), TaskScheduler.Default);
        }

        /// <summary>Drops the local copy of the server's dictionary.</summary>
        public void Dispose()
        {
            if (_dictionaryPath != null)
                File.Delete(_dictionaryPath);
            _dictionaryPath = null;
        }

        private SpaceDictionary LoadDictionary(AddressSpaceManagerClient manager)
        {
            var path = Path.Combine(Path.GetTempPath(), $"sunrise-dictionary-{Guid.NewGuid():N}.db");
            File.WriteAllBytes(path, manager.GetDictionary());
            _dictionaryPath = path;
            var dictionary = new SpaceDictionary(DbUtils.CreateConnection(DbUtils.CreateConnectionString(path)));
            dictionary.Load();
            return dictionary;
        }

        /// <summary>Hands each dictionary call to the dictionary once it is read.</summary>
        public class LazyDictionary : DispatchProxy
        {
            internal Lazy<SpaceDictionary> Target;

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                try
                {
                    return targetMethod.Invoke(Target.Value, args);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
            }
        }
    }
}
