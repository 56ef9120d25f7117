/*
 * Sets one contract for a keyed collection that is also positional: entries can be read or removed
 * by index, reordered by key or value through DictionaryClass sort delegates, and copied out as
 * key or value lists.
 */
namespace HotfixScript
{
    using System.Collections.Generic;

    /// <summary>
    /// 有序字典的公共接口，DictionaryInt/DictionaryString 实现
    /// </summary>
    public interface IDictionaryBasis<TKey, TValue>
    {
        TValue this[TKey key] { get; set; }
        int Count { get; }
        void Add(TKey key, TValue value);
        void Clear();
        bool TryGetValue(TKey key, out TValue value);
        bool ContainsKey(TKey key);
        TKey GetKeyAt(int index);
        TValue GetValueAt(int index);
        void Remove(TKey key);
        void RemoveAt(int index);
        void SortKey(DictionaryClass<TKey, TValue>.DicClassSortKey dc);
        void SortValue(DictionaryClass<TKey, TValue>.DicClassSort dc);
        List<TKey> ToKeys();
        List<TValue> ToValues();
    }
}
