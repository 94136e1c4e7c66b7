/*
 * Keeps a growing list of reusable items and hands out the first one whose in-use flag is clear.
 * Get sets the flag and Restore clears it and calls the item's Clear. Items are never removed from
 * the list.
 */
using System.Collections.Generic;

public class ClassPool<T> where T : ClassPoolItemBase, new() {
    private List<T> pool;
    
    public ClassPool(int _size) {
        int _capacity = _size * 2;
        pool    = new List<T>(_capacity);
        for (int _i = 0; _i < _size; _i++) {
            pool.Add(new T());
        }
    }

    public T Get() {
        T _item = null;
        // Linear scan from the start. When every item is in use, a new one is created and
        // appended, so the pool grows without limit.
        int _index = pool.FindIndex(_e => _e.CanUse());
        if (_index == -1) {
            _item    = new T();
            pool.Add(_item);
        } else {
            _item   = pool[_index];
        }
        _item.Use();
        return _item;
    }

    public void Restore(T _item) {
        _item.UnUse();
        _item.Clear();
    }
}
