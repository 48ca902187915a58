/*
 * Lazily creates one value per key through the subclass's Create and keeps it for every later Get,
 * guarding the dictionary with a reader-writer lock.
 */
using System.Collections.Generic;
using System.Threading;

namespace TorneFen.CarUtils.Cahing
{
    public abstract class ImmutableCache<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _cache = new Dictionary<TKey, TValue>();
        private readonly ReaderWriterLockSlim _rwLock = new ReaderWriterLockSlim();

        protected abstract TValue Create(TKey key);

        public TValue Get(TKey key)
        {
            _rwLock.EnterReadLock();

            TValue value;
            var found = _cache.TryGetValue(key, out value);

            _rwLock.ExitReadLock();

            if (found)
                return value;

            _rwLock.EnterWriteLock();

            try
            {
                // Another thread may have added the key between releasing the read lock and taking
                // the write lock; without this second check Create would run again and replace the
                // stored value.
                if (!_cache.TryGetValue(key, out value))
                {
                    value = Create(key);
                    _cache[key] = value;
                }
            }
            finally
            {
                _rwLock.ExitWriteLock();
            }

            return value;
        }
    }
}
