/*
 * Holds one treasure and converts it to and from a ProBytes record under keys 1 to 7. The three
 * ints are always written. currCost and totalCost are left out when null or empty, and effectData1
 * and effectData2 when null. On reading, a left-out key leaves the field untouched, so a fresh
 * TreasurePro gets null for an empty cost string.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 宝物
    /// </summary>
    public class TreasurePro
    {
        public int sourceConfigId;
        public int configId;
        public int level;
        /// <summary>
        /// 下一级升级花费(魂石)
        /// </summary>
        public string currCost;
        /// <summary>
        /// 累计花费
        /// </summary>
        public string totalCost;
        public WordParseData effectData1;
        public WordParseData effectData2;
        public TreasurePro()
        {
        }
        public TreasurePro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dic = ProBytes.ReadIndex(ref bytes, ref index);
            if (dic.ContainsKey(1)) sourceConfigId = BtConvent.ReadInt(bytes, ref dic[1][0]);
            if (dic.ContainsKey(2)) configId = BtConvent.ReadInt(bytes, ref dic[2][0]);
            if (dic.ContainsKey(3)) level = BtConvent.ReadInt(bytes, ref dic[3][0]);
            if (dic.ContainsKey(4)) currCost = ProBytes.ReadString(bytes, dic[4]);
            if (dic.ContainsKey(5)) totalCost = ProBytes.ReadString(bytes, dic[5]);
            // Each effect is parsed from a copy of its own byte range, starting at offset 0 of
            // that copy.
            if (dic.ContainsKey(6)) effectData1 = ProBytes.ReadWord(bytes, dic[6]);
            if (dic.ContainsKey(7)) effectData2 = ProBytes.ReadWord(bytes, dic[7]);
        }
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
            proBytes.Add(1, BitConverter.GetBytes(sourceConfigId));
            proBytes.Add(2, BitConverter.GetBytes(configId));
            proBytes.Add(3, BitConverter.GetBytes(level));
            // Key numbers must stay equal to those in ApplyBytes, since the header, not field
            // order, ties bytes to fields.
            ProBytes.AddString(proBytes, 4, currCost);
            ProBytes.AddString(proBytes, 5, totalCost);
            ProBytes.AddWord(proBytes, 6, effectData1);
            ProBytes.AddWord(proBytes, 7, effectData2);
            return ProBytes.GetBytes(proBytes);
        }
    }
}
