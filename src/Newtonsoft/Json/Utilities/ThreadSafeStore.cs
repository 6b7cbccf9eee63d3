/*
 * Lazily builds and caches one value per key using the creator given to the constructor. Get reads
 * without taking the lock. On a miss, AddValue runs the creator outside the lock, then under the
 * lock either returns a value another thread stored in the meantime or publishes a new dictionary
 * that includes the entry.
 */
using System;
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities {
    internal class ThreadSafeStore<TKey, TValue> {
        private Dictionary<TKey, TValue> _store;
        private readonly Func<TKey, TValue> _creator;
        private readonly object _lock = new object();

        public ThreadSafeStore(Func<TKey, TValue> creator) {
            if (creator == null) {
                throw new ArgumentNullException("creator");
            }
            _creator = creator;
        }

        public TValue Get(TKey key) {
            if (_store == null) {
                return AddValue(key);
            }
            TValue value;
            if (!_store.TryGetValue(key, out value)) {
                return AddValue(key);
            }
            return value;
        }

        private TValue AddValue(TKey key) {
            // When threads race, the creator may run more than once for the same key, but only the
            // first stored value is kept and returned.
            TValue value = _creator(key);
            lock (_lock) {
                if (_store == null) {
                    _store = new Dictionary<TKey, TValue> { { key, value } };
                } else {
                    TValue existingValue;
                    if (_store.TryGetValue(key, out existingValue)) {
                        return existingValue;
                    }
                    // Replacing the dictionary instead of changing it in place means the unlocked
                    // reads in Get never see a dictionary partway through an update.
                    Dictionary<TKey, TValue> newStore = new Dictionary<TKey, TValue>(_store);
                    newStore[key] = value;
                    _store = newStore;
                }
                return value;
            }
        }
    }
}
