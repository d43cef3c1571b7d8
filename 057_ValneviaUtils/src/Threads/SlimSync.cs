/*
 * Implements ISynchronizable by forwarding each Begin and End call to one recursive
 * ReaderWriterLockSlim, so a thread may re-enter locks it already holds. Each Begin must be
 * matched by its End on the same thread.
 */
using System.Threading;

namespace Valnevia.Utils.Threads
{
    public class SlimSync : ISynchronizable
    {
        private readonly ReaderWriterLockSlim FSync;

        public SlimSync()
        {
            FSync = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        }

        public void BeginRead() => FSync.EnterReadLock();

        public void EndRead()=> FSync.ExitReadLock();

        public void BeginWrite()=> FSync.EnterWriteLock();

        public void EndWrite()=> FSync.ExitWriteLock();

        public void BeginUpgradeableRead() => FSync.EnterUpgradeableReadLock();

        public void EndUpgradeableRead() => FSync.ExitUpgradeableReadLock();
    }
}
