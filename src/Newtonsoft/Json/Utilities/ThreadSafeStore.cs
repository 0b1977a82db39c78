/*
 * Caches one value per key, built on first request by a creator function, for use from several
 * threads. Reads go without a lock against the current dictionary; a miss calls the creator, then
 * under the lock publishes a copied dictionary holding the new entry.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    internal class ThreadSafeStore<TKey, TValue>
    {
        private readonly object _lock = new object();
        private Dictionary<TKey, TValue> _store;
        private readonly Func<TKey, TValue> _creator;

        public ThreadSafeStore(Func<TKey, TValue> creator)
        {
            if (creator == null)
            {
                throw new ArgumentNullException("creator");
            }

            this._creator = creator;
        }

        public TValue Get(TKey key)
        {
            if (this._store == null)
            {
                return AddValue(key);
            }

            TValue value;
            if (!this._store.TryGetValue(key, out value))
            {
                return AddValue(key);
            }

            return value;
        }

        private TValue AddValue(TKey key)
        {
            // The creator runs outside the lock, so two threads missing the same key may both call
            // it; only the first value stored is kept and returned to both.
            TValue value = this._creator(key);

            lock (this._lock)
            {
                if (this._store == null)
                {
                    this._store = new Dictionary<TKey, TValue>();
                    this._store[key] = value;
                }
                else
                {
                    // double check locking
                    TValue check;
                    if (this._store.TryGetValue(key, out check))
                    {
                        return check;
                    }

                    // Copy-on-write: the new dictionary is filled before being swapped in, so
                    // lock-free reads in Get never see one mid-update.
                    var newStore = new Dictionary<TKey, TValue>(this._store);
                    newStore[key] = value;

                    this._store = newStore;
                }

                return value;
            }
        }
    }
}
