/*
 * Keeps each property's raw bytes under a ushort id and turns them into PropertyBasics objects
 * only when first asked for. InitProperty fills the raw table from a packed buffer, and
 * GetProperty decodes an object and caches it. GetAllBytes writes every cached object back into
 * the raw table and then packs the whole table again.
 */
namespace HotfixScript
{
    using System;
    using System.Collections.Generic;

    public class DateBase
    {
        public Dictionary<ushort, byte[]> allDataByteDic = new Dictionary<ushort, byte[]>();
        public Dictionary<ushort, PropertyBasics> propertyDic = new Dictionary<ushort, PropertyBasics>();

        public void InitProperty(ref int index, byte[] bytes)
        {
            this.SetPropertyBytesToDic(ref index, bytes, this.allDataByteDic);
        }

        /// <summary>
        /// Same as above, except the caller's index is not advanced.
        /// </summary>
        public void InitProperty(int index, byte[] bytes)
        {
            this.SetPropertyBytesToDic(ref index, bytes, this.allDataByteDic);
        }

        /// <summary>
        /// Decodes at most once per id, and later calls return the cached object, so asking with a
        /// different T than the first call fails the cast. An id with no bytes yields a fresh
        /// object, which is cached as well.
        /// </summary>
        public T GetProperty<T>(ushort id) where T: PropertyBasics, new()
        {
            PropertyBasics basics = null;
            if (!this.propertyDic.TryGetValue(id, out basics))
            {
                basics = Activator.CreateInstance<T>();
                byte[] buf = null;
                if (this.allDataByteDic.TryGetValue(id, out buf))
                {
                    int index = 0;
                    basics.ApplyBytes(buf, ref index);
                }
                this.propertyDic.Add(id, basics);
            }
            return (T) basics;
        }

        public byte[] GetAllBytes()
        {
            foreach (KeyValuePair<ushort, PropertyBasics> pair in this.propertyDic)
            {
                this.allDataByteDic[pair.Key] = pair.Value.GetBytes();
            }
            return this.GetAllBytes(this.allDataByteDic);
        }

        /// <summary>
        /// Layout is a ushort entry count, then for each entry a ushort id, an int length and the
        /// bytes. One entry of 3 bytes packs to 2 + 2 + 4 + 3 = 11 bytes. Because the count is
        /// written as a ushort, the format holds at most 65535 entries.
        /// </summary>
        private byte[] GetAllBytes(Dictionary<ushort, byte[]> _allDataByteDic)
        {
            int count = _allDataByteDic.Count;
            List<byte> list = new List<byte>();
            list.AddRange(BitConverter.GetBytes((ushort) count));
            foreach (KeyValuePair<ushort, byte[]> pair in _allDataByteDic)
            {
                list.AddRange(BitConverter.GetBytes(pair.Key));
                list.AddRange(BitConverter.GetBytes(pair.Value.Length));
                list.AddRange(pair.Value);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Reads the layout that GetAllBytes writes. An id already in the table is overwritten, and
        /// index ends just past the last entry.
        /// </summary>
        private void SetPropertyBytesToDic(ref int index, byte[] bytes, Dictionary<ushort, byte[]> _allDataByteDic)
        {
            ushort propertyCount = BtConvent.ReadShort(bytes, ref index);
            for (int i = 0; i < propertyCount; i++)
            {
                ushort id = BtConvent.ReadShort(bytes, ref index);
                int count = BtConvent.ReadInt(bytes, ref index);
                _allDataByteDic[id] = BtConvent.ArraySubToCount(bytes, index, count);
                index += count;
            }
        }
    }
}
