/*
 * Pairs a Dictionary with a list of its keys so that each entry has a position. The list holds
 * insertion order, or the sorted order after a sort, and GetKeyAt, GetValueAt and RemoveAt go
 * through it. Count is kept by hand and must change with every add and remove, because the sort
 * loops use it as the length.
 */
namespace HotfixScript
{
    using HUnityFrame;
    using System;
    using System.Collections.Generic;

    internal class DictionaryInt<TKey, TValue> : IDictionaryBasis<TKey, TValue>
    {
        private List<TKey> keysTkey;
        private Dictionary<TKey, TValue> dic;
        private int _count;

        public DictionaryInt()
        {
            this.keysTkey = new List<TKey>();
            this.dic = new Dictionary<TKey, TValue>();
        }

        ~DictionaryInt()
        {
            this.dic = null;
            this.keysTkey = null;
            this.Count = 0;
        }

        public TValue this[TKey key]
        {
            get
            {
                return this.dic[key];
            }
            // Setting a new key appends it to the key list; setting an existing key only replaces
            // the value and keeps its position.
            set
            {
                if (!this.dic.ContainsKey(key))
                {
                    this.keysTkey.Add(key);
                    this.Count++;
                }
                this.dic[key] = value;
            }
        }
        public int Count
        {
            get
            {
                return this._count;
            }
            set
            {
                this._count = value;
            }
        }
        public bool TryGetValue(TKey key, out TValue value)
        {
            return this.dic.TryGetValue(key, out value);
        }

        public TValue GetValueAt(int index)
        {
            return this.dic[this.keysTkey[index]];
        }

        public TKey GetKeyAt(int index)
        {
            return this.keysTkey[index];
        }

        /// <summary>
        /// Removes the key at that position from both collections; an out-of-range index throws
        /// from the list.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.dic.Remove(this.keysTkey[index]);
            this.keysTkey.RemoveAt(index);
            this.Count--;
        }

        /// <summary>
        /// Enumerates the Dictionary rather than the key list that GetKeyAt uses.
        /// </summary>
        public List<TKey> ToKeys()
        {
            return new List<TKey>(this.dic.Keys);
        }

        public List<TValue> ToValues()
        {
            return new List<TValue>(this.dic.Values);
        }

        /// <summary>
        /// A duplicate key is logged and ignored, and the existing value stays in place.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            if (this.dic.ContainsKey(key))
            {
                Log.Debug("Dictionary is exist key : " + key.ToString());
            }
            else
            {
                this.dic.Add(key, value);
                this.keysTkey.Add(key);
                this.Count++;
            }
        }

        public void Clear()
        {
            this.dic.Clear();
            this.keysTkey.Clear();
            this._count = 0;
        }

        public bool ContainsKey(TKey key)
        {
            return this.dic.ContainsKey(key);
        }

        /// <summary>
        /// List.Remove searches the key list linearly, so removal costs O(n).
        /// </summary>
        public void Remove(TKey key)
        {
            if (this.dic.Remove(key))
            {
                this.keysTkey.Remove(key);
                this.Count--;
            }
        }

        /// <summary>
        /// Sorts the key list by comparing the values behind each key, then rebuilds the Dictionary
        /// from a copy by adding entries in that order.
        /// </summary>
        public void SortValue(DictionaryClass<TKey, TValue>.DicClassSort dc)
        {
            this.keysTkey.Sort((a, b) => dc(this.dic[a], this.dic[b]));
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(this.dic);
            this.dic.Clear();
            for (int i = 0; i < this.Count; i++)
            {
                this.dic.Add(this.keysTkey[i], dictionary[this.keysTkey[i]]);
            }
        }

        public void SortKey(DictionaryClass<TKey, TValue>.DicClassSortKey dc)
        {
            this.keysTkey.Sort((a, b) => dc(a, b));
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(this.dic);
            this.dic.Clear();
            for (int i = 0; i < this.Count; i++)
            {
                this.dic.Add(this.keysTkey[i], dictionary[this.keysTkey[i]]);
            }
        }
    }
}
