/*
 * Maps a pair of keys to one value by nesting an inner dictionary under each outer key.
 */
using System.Collections.Generic;

/// <summary>
/// 两个key和一个值的字典
/// </summary>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    new public Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            // Reading an unknown outer key inserts an empty inner dictionary, so it never throws
            // but does grow Count.
            if (!ContainsKey(key))
            {
                Add(key, new Dictionary<T2, T3>());
            }

            Dictionary<T2, T3> value;
            TryGetValue(key, out value);
            return value;
        }
    }

    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> dictionary;
        TryGetValue(key1, out dictionary);
        if (dictionary == null)
            return false;
        return dictionary.ContainsKey(key2);
    }
}
