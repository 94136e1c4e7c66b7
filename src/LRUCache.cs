/*
 * Keeps at most a fixed number of entries, using a dictionary for values and a linked list of keys
 * for recency. Reads move a key to the back, and adding a new key when full first evicts the key
 * at the front.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 缓存类
/// </summary>
public class LRUCache<TKey, TValue>
{
    readonly Dictionary<TKey, TValue> dict;
    readonly int capacity;
    /// <summary>
    /// The front is the least recently read or added key; the back is the most recent.
    /// </summary>
    readonly LinkedList<TKey> queue = new LinkedList<TKey>();

    public LRUCache(int _capacity)
    {
        capacity = _capacity;

        dict = new Dictionary<TKey, TValue>(capacity);
    }

    public bool Has(TKey _key)
    {
        return dict.Has(_key);
    }

    public TValue Get(TKey _key)
    {
        TValue val;
        // A missing key returns default(TValue) and leaves the order as is.
        if (dict.TryGetValue(_key, out val))
        {
            queue.Remove(_key);
            queue.AddLast(_key);
        }
        return val;
    }

    public TValue Add(TKey _key, TValue _value)
    {
        // Overwriting an existing key does not change its place in the order.
        if (dict.Has(_key))
        {
            dict[_key] = _value;
            return _value;
        }

        CheckCapacity();

        queue.AddLast(_key);
        dict[_key] = _value;

        return _value;
    }

    public void Remove(TKey _key)
    {
        dict.Remove(_key);
        queue.Remove(_key);
    }

    public TValue this[TKey _key]
    {
        get
        {
            return Get(_key);
        }
        set
        {
            Add(_key, value);
        }
    }

    void CheckCapacity()
    {
        if (dict.Count == capacity)
        {
            var key = queue.First;
            dict.Remove(key.Value);
            queue.RemoveFirst();
        }
    }
}
