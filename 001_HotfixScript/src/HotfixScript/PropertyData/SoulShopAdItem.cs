/*
 * Holds one soul shop slot and converts it to and from a ProBytes record. GetBytes writes three
 * 4-byte ints under keys 1 to 3 and isBuy as a single byte under key 4, so the body is 13 bytes.
 * ApplyBytes sets only the fields whose key is present.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 魂石商店的一格
    /// </summary>
    public class SoulShopAdItem
    {
        public int summonerId;
        public int starLevel;
        /// <summary>
        /// ShopAdSoulConfig id
        /// </summary>
        public int configId;
        public bool isBuy;
        public SoulShopAdItem()
        {
        }
        public SoulShopAdItem(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dic = ProBytes.ReadIndex(ref bytes, ref index);
            if (dic.ContainsKey(1)) summonerId = BtConvent.ReadInt(bytes, ref dic[1][0]);
            if (dic.ContainsKey(2)) starLevel = BtConvent.ReadInt(bytes, ref dic[2][0]);
            if (dic.ContainsKey(3)) configId = BtConvent.ReadInt(bytes, ref dic[3][0]);
            // BitConverter.ToBoolean reads one byte at the start offset; any nonzero byte reads as
            // true.
            if (dic.ContainsKey(4)) isBuy = BitConverter.ToBoolean(bytes, dic[4][0]);
        }
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
            proBytes.Add(1, BitConverter.GetBytes(summonerId));
            proBytes.Add(2, BitConverter.GetBytes(starLevel));
            proBytes.Add(3, BitConverter.GetBytes(configId));
            proBytes.Add(4, BitConverter.GetBytes(isBuy));
            return ProBytes.GetBytes(proBytes);
        }
    }
}
