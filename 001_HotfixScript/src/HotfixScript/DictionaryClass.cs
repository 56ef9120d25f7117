/*
 * A dictionary facade that picks one of two backing implementations when it is built and forwards
 * every call to it. Both backings keep their keys in order alongside a Dictionary, so entries can
 * also be reached by position and reordered with the two sort delegates.
 */
namespace HotfixScript
{
    using System;
    using System.Collections.Generic;

    public class DictionaryClass<TKey, TValue> : IDictionaryBasis<TKey, TValue>
    {
        private IDictionaryBasis<TKey, TValue> currDic;

        public DictionaryClass()
        {
            // Only int keys, whose Type.Name is "Int32", get DictionaryInt; every other key type,
            // uint included, gets DictionaryString.
            if (typeof(TKey).Name != "Int32")
            {
                this.currDic = new DictionaryString<TKey, TValue>();
            }
            else
            {
                this.currDic = new DictionaryInt<TKey, TValue>();
            }
        }

        ~DictionaryClass()
        {
            this.currDic = null;
        }

        public TValue this[TKey key]
        {
            get
            {
                return this.currDic[key];
            }
            set
            {
                this.currDic[key] = value;
            }
        }
        public int Count
        {
            get
            {
                return this.currDic.Count;
            }
        }
        public void Add(TKey key, TValue value)
        {
            this.currDic.Add(key, value);
        }

        public void Clear()
        {
            this.currDic.Clear();
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return this.currDic.TryGetValue(key, out value);
        }

        public bool ContainsKey(TKey key)
        {
            return this.currDic.ContainsKey(key);
        }

        /// <summary>
        /// Positions follow insertion order, or the order left by the last sort.
        /// </summary>
        public TKey GetKeyAt(int index)
        {
            return this.currDic.GetKeyAt(index);
        }

        public TValue GetValueAt(int index)
        {
            return this.currDic.GetValueAt(index);
        }

        public void Remove(TKey key)
        {
            this.currDic.Remove(key);
        }

        public void RemoveAt(int index)
        {
            this.currDic.RemoveAt(index);
        }

        public void SortKey(DicClassSortKey dc)
        {
            this.currDic.SortKey(dc);
        }

        public void SortValue(DicClassSort dc)
        {
            this.currDic.SortValue(dc);
        }

        public List<TKey> ToKeys()
        {
            return this.currDic.ToKeys();
        }

        public List<TValue> ToValues()
        {
            return this.currDic.ToValues();
        }

        /// <summary>
        /// Comparison delegates that return negative, zero or positive, as List.Sort expects;
        /// DicClassSort compares values and DicClassSortKey compares keys.
        /// </summary>
        public delegate int DicClassSort(TValue a, TValue b);

        public delegate int DicClassSortKey(TKey a, TKey b);
    }
}
