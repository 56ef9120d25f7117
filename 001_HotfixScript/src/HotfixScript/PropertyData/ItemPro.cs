/*
 * Holds one bag item and converts it to and from a ProBytes record with Id, type, configId and
 * count under keys 1 to 4. GetBytes always writes all four as 4-byte ints, so the data body is 16
 * bytes and every header entry has length 4. ApplyBytes assigns only the keys present in the
 * header.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 背包道具
    /// </summary>
    public class ItemPro
    {
        public int Id;
        /// <summary>
        /// ItemType: 1消耗品 2技能书
        /// </summary>
        public int type;
        public int configId;
        public int count;
        public ItemPro()
        {
        }
        public ItemPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dic = ProBytes.ReadIndex(ref bytes, ref index);
            if (dic.ContainsKey(1)) Id = BtConvent.ReadInt(bytes, ref dic[1][0]);
            if (dic.ContainsKey(2)) type = BtConvent.ReadInt(bytes, ref dic[2][0]);
            if (dic.ContainsKey(3)) configId = BtConvent.ReadInt(bytes, ref dic[3][0]);
            if (dic.ContainsKey(4)) count = BtConvent.ReadInt(bytes, ref dic[4][0]);
        }
        /// <summary>
        /// Keys here must match those in ApplyBytes; a changed key number leaves that field unread
        /// in saved data.
        /// </summary>
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
            proBytes.Add(1, BitConverter.GetBytes(Id));
            proBytes.Add(2, BitConverter.GetBytes(type));
            proBytes.Add(3, BitConverter.GetBytes(configId));
            proBytes.Add(4, BitConverter.GetBytes(count));
            return ProBytes.GetBytes(proBytes);
        }
    }
}
