/*
 * Holds one equipment entry and serializes it as a ProBytes record under keys 1 to 9. The ints and
 * the lock flag are always written. The cost and ratio strings are skipped when null or empty, and
 * the two WordParseData values when null. ApplyBytes leaves any field whose key is absent
 * unchanged, so an empty currUpLevelCost comes back as null on a fresh EquipPro, and applying a
 * record without key 8 to an existing object keeps its old wordParseData.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 装备
    /// </summary>
    public class EquipPro
    {
        public int Id;
        public int configId;
        public int starLevel;
        public int level;
        /// <summary>
        /// 锁定(穿戴中)
        /// </summary>
        public bool isLock;
        /// <summary>
        /// 当前升级花费(钻石)
        /// </summary>
        public string currUpLevelCost;
        /// <summary>
        /// 当前词条倍率
        /// </summary>
        public string currUpLevelRatio;
        /// <summary>
        /// 基础词条
        /// </summary>
        public WordParseData wordParseData;
        /// <summary>
        /// 计算后的词条
        /// </summary>
        public WordParseData resultData;
        public EquipPro()
        {
        }
        public EquipPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dic = ProBytes.ReadIndex(ref bytes, ref index);
            if (dic.ContainsKey(1)) Id = BtConvent.ReadInt(bytes, ref dic[1][0]);
            if (dic.ContainsKey(2)) configId = BtConvent.ReadInt(bytes, ref dic[2][0]);
            if (dic.ContainsKey(3)) starLevel = BtConvent.ReadInt(bytes, ref dic[3][0]);
            if (dic.ContainsKey(4)) level = BtConvent.ReadInt(bytes, ref dic[4][0]);
            // isLock is written as one byte by BitConverter, so only the start offset is needed to
            // read it back.
            if (dic.ContainsKey(5)) isLock = BitConverter.ToBoolean(bytes, dic[5][0]);
            if (dic.ContainsKey(6)) currUpLevelCost = ProBytes.ReadString(bytes, dic[6]);
            if (dic.ContainsKey(7)) currUpLevelRatio = ProBytes.ReadString(bytes, dic[7]);
            // ReadWord copies this key's byte range and parses it as a separate WordParseData
            // starting at offset 0.
            if (dic.ContainsKey(8)) wordParseData = ProBytes.ReadWord(bytes, dic[8]);
            if (dic.ContainsKey(9)) resultData = ProBytes.ReadWord(bytes, dic[9]);
        }
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
            proBytes.Add(1, BitConverter.GetBytes(Id));
            proBytes.Add(2, BitConverter.GetBytes(configId));
            proBytes.Add(3, BitConverter.GetBytes(starLevel));
            proBytes.Add(4, BitConverter.GetBytes(level));
            proBytes.Add(5, BitConverter.GetBytes(isLock));
            // Strings go through AddString, so an empty value produces no key at all rather than a
            // zero-length entry.
            ProBytes.AddString(proBytes, 6, currUpLevelCost);
            ProBytes.AddString(proBytes, 7, currUpLevelRatio);
            ProBytes.AddWord(proBytes, 8, wordParseData);
            ProBytes.AddWord(proBytes, 9, resultData);
            return ProBytes.GetBytes(proBytes);
        }
    }
}
