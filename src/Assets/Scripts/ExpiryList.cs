/*
 * Pairs each added item with Time.time; Contains ignores age, so items leave only when
 * ClearExpired is called.
 */
using System.Collections.Generic;
using UnityEngine;

// Items that expire some game seconds after they were added.
public class ExpiryList<T> {
    readonly List<KeyValuePair<T, float>> _items = new List<KeyValuePair<T, float>>();

    public void Add(T item) {
        _items.Add(new KeyValuePair<T, float>(item, Time.time));
    }

    public bool Contains(T item) {
        return _items.Exists(i => EqualityComparer<T>.Default.Equals(i.Key, item));
    }

    public void ClearExpired(float seconds) {
        // An item added at 10 s is removed by ClearExpired(2) from 12 s on, since 12 − 10 ≥ 2.
        _items.RemoveAll(i => Time.time - i.Value >= seconds);
    }
}
