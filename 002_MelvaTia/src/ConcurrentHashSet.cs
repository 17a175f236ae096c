using System.Collections.Concurrent;

namespace MelvaTia
{
    /// <summary>
    /// Thread-safe set of the ports that have a transaction in progress.
    /// </summary>
    internal class ConcurrentHashSet<T>
    {
        private readonly ConcurrentDictionary<T, byte> _items = new ConcurrentDictionary<T, byte>();

        public bool Add(T item)
        {
            return _items.TryAdd(item, 0);
        }

        public bool Contains(T item)
        {
            return _items.ContainsKey(item);
        }

        public bool Remove(T item)
        {
            byte value;
            return _items.TryRemove(item, out value);
        }
    }
}
