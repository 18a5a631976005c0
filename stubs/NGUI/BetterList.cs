// Stand-in for NGUI's BetterList<T>: a growable list with a public size, walked with foreach.
using System.Collections.Generic;

public class BetterList<T>
{
    private readonly List<T> m_items = new List<T>();

    public int size { get { return m_items.Count; } }

    public T this[int i]
    {
        // An index at or past size throws here; NGUI reads its buffer array directly, which can
        // hold slots past size.
        get { return m_items[i]; }
        set { m_items[i] = value; }
    }

    public IEnumerator<T> GetEnumerator() { return m_items.GetEnumerator(); }

    public void Add(T item) { m_items.Add(item); }
    public void Insert(int index, T item) { m_items.Insert(index, item); }
    public bool Remove(T item) { return m_items.Remove(item); }
    public void RemoveAt(int index) { m_items.RemoveAt(index); }
    public void Clear() { m_items.Clear(); }
    public bool Contains(T item) { return m_items.Contains(item); }
    public int IndexOf(T item) { return m_items.IndexOf(item); }
    public T[] ToArray() { return m_items.ToArray(); }
}
