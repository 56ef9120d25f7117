/*
 * Keeps a Dictionary plus two key lists, keysTkey and keys, that every operation updates together
 * so they hold the same keys in the same order. GetKeyAt reads keysTkey, while GetValueAt and
 * RemoveAt go through keys, so any change must update both lists. currKey records the key of the
 * latest lookup or change. Count is tracked by hand, as in DictionaryInt.
 */
namespace HotfixScript
{
    using HUnityFrame;
    using System;
    using System.Collections.Generic;

    internal class DictionaryString<TKey, TValue> : IDictionaryBasis<TKey, TValue>
    {
        private List<TKey> keysTkey;
        private Dictionary<TKey, TValue> dic;
        private List<TKey> keys;
        private TKey currKey;
        private int _count;

        public DictionaryString()
        {
            this.keysTkey = new List<TKey>();
            this.dic = new Dictionary<TKey, TValue>();
            this.keys = new List<TKey>();
        }

        ~DictionaryString()
        {
            this.dic = null;
            this.keysTkey = null;
            this.keys = null;
            this.Count = 0;
        }

        public TValue this[TKey key]
        {
            get
            {
                this.currKey = key;
                return this.dic[this.currKey];
            }
            // A new key is appended to both lists; an existing key keeps its position and only its
            // value changes.
            set
            {
                this.currKey = key;
                if (!this.dic.ContainsKey(this.currKey))
                {
                    this.keysTkey.Add(key);
                    this.keys.Add(this.currKey);
                    this.Count++;
                }
                this.dic[this.currKey] = value;
            }
        }
        public bool TryGetValue(TKey key, out TValue value)
        {
            this.currKey = key;
            return this.dic.TryGetValue(this.currKey, out value);
        }

        public TValue GetValueAt(int index)
        {
            return this.dic[this.keys[index]];
        }

        public TKey GetKeyAt(int index)
        {
            return this.keysTkey[index];
        }

        /// <summary>
        /// Removes that position from the Dictionary and from both lists at once, which keeps them
        /// aligned.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.dic.Remove(this.keys[index]);
            this.keysTkey.RemoveAt(index);
            this.keys.RemoveAt(index);
            this.Count--;
        }

        /// <summary>
        /// Unlike DictionaryInt, this returns keys in list order, so the result matches the
        /// GetKeyAt positions.
        /// </summary>
        public List<TKey> ToKeys()
        {
            return new List<TKey>(this.keysTkey);
        }

        public List<TValue> ToValues()
        {
            return new List<TValue>(this.dic.Values);
        }

        /// <summary>
        /// Duplicates are logged and skipped, as in DictionaryInt.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            this.currKey = key;
            if (this.dic.ContainsKey(this.currKey))
            {
                Log.Debug("Dictionary is exist key : " + key.ToString());
            }
            else
            {
                this.dic.Add(this.currKey, value);
                this.keys.Add(this.currKey);
                this.keysTkey.Add(key);
                this.Count++;
            }
        }

        public void Clear()
        {
            this.dic.Clear();
            this.keysTkey.Clear();
            this.keys.Clear();
            this._count = 0;
        }

        public bool ContainsKey(TKey key)
        {
            this.currKey = key;
            return this.dic.ContainsKey(this.currKey);
        }

        public void Remove(TKey key)
        {
            this.currKey = key;
            if (this.dic.Remove(this.currKey))
            {
                this.keysTkey.Remove(key);
                this.keys.Remove(this.currKey);
                this.Count--;
            }
        }

        /// <summary>
        /// Sorts keys by the values they map to and rebuilds the Dictionary in that order. It then
        /// rebuilds keysTkey by finding each sorted key in a copy with Equals, an O(n²) pass. E.g.
        /// a→3 and b→1 with an ascending comparer give keys {b, a}, and keysTkey also becomes {b,
        /// a}.
        /// </summary>
        public void SortValue(DictionaryClass<TKey, TValue>.DicClassSort dc)
        {
            this.keys.Sort((a, b) => dc(this.dic[a], this.dic[b]));
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(this.dic);
            this.dic.Clear();
            List<TKey> list = new List<TKey>(this.keysTkey);
            this.keysTkey.Clear();
            for (int i = 0; i < this.Count; i++)
            {
                this.dic.Add(this.keys[i], dictionary[this.keys[i]]);
                for (int j = 0; j < this.Count; j++)
                {
                    if (list[j].Equals(this.keys[i]))
                    {
                        this.keysTkey.Add(list[j]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Here keysTkey is sorted directly and keys is rebuilt from it in one pass, so no search
        /// is needed.
        /// </summary>
        public void SortKey(DictionaryClass<TKey, TValue>.DicClassSortKey dc)
        {
            this.keysTkey.Sort((a, b) => dc(a, b));
            Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>(this.dic);
            this.dic.Clear();
            this.keys.Clear();
            for (int i = 0; i < this.Count; i++)
            {
                this.currKey = this.keysTkey[i];
                this.dic.Add(this.currKey, dictionary[this.currKey]);
                this.keys.Add(this.currKey);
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
    }
}
